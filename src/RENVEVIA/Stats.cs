/*
 * Stores counters in prefs under "stats_" plus the enum member name, with long and float versions
 * of get, set and increment. Each increment reads the stored value, adds to it, saves it and
 * returns the new total.
 */
namespace RENVEVIA
{
	public class Stats : PrefsValues
	{
		public enum StatsLong
		{
			gamesStarted, // Games started
			gamesPlayed, // Games played
			taps, // Taps
			newRecords, // New records
			duelsPlayed,
			duelsWin,
			helpers,
		}

		public enum StatsFloat
		{
			timeInGame, // Time in Game
			purchases, // Purchases
		}

		public long IncStat(StatsLong stat, long add = 1)
		{
			// Example: taps stored as 4, IncStat(StatsLong.taps) saves and returns 5.
			long val = GetStat(stat);
			val += add;
			SetStat(stat, val);
			return val;
		}

		public void SetStat(StatsLong stat, long value)
		{
			Set(value, stat.ToString());
		}

		public long GetStat(StatsLong stat)
		{
			// A stat that was never stored reads as 0.
			return Get(0L, stat.ToString());
		}

		public float IncStat(StatsFloat stat, float add = 1f)
		{
			float val = GetStat(stat);
			val += add;
			SetStat(stat, val);
			return val;
		}

		public void SetStat(StatsFloat stat, float value)
		{
			Set(value, stat.ToString());
		}

		public float GetStat(StatsFloat stat)
		{
			return Get(0f, stat.ToString());
		}

		/// <summary>
		/// The key ignores the enum type, so a StatsLong and a StatsFloat member with the same name
		/// would share one key.
		/// </summary>
		protected override string GetKey(string propertyName)
		{
			return "stats_" + propertyName;
		}
	}
}
