/*
 * Shared constants for mutation rate, elitism, population size and city count.
 */
namespace TSP { 

	public static class Env { 
		public const float mutRate = 0.03f; 
		public const int elitism = 6, popSize = 60, numCities = 40;
	}
}
