// Stand-in for the Firebase SDK (Firebase, Firebase.RemoteConfig, Firebase.Analytics): a remote service,
// so dependencies report Available, remote config keeps its defaults and events are printed. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus { Available }

	public static class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
	}
}

namespace Firebase.RemoteConfig
{
	public struct ConfigValue
	{
		private readonly object value;

		internal ConfigValue(object value) { this.value = value; }

		public string StringValue => Convert.ToString(value, CultureInfo.InvariantCulture);
		public long LongValue => value == null ? 0 : Convert.ToInt64(value, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// No server is reached: a fetch brings nothing new, so the active values are the defaults.
	/// </summary>
	public static class FirebaseRemoteConfig
	{
		// Replaced whole, never changed: a fetch's continuation may read it on another thread.
		private static Dictionary<string, object> values = new Dictionary<string, object>();

		public static void SetDefaults(IDictionary<string, object> defaults) => values = new Dictionary<string, object>(defaults);

		public static Task FetchAsync(TimeSpan cacheExpiration) => Task.CompletedTask;

		public static bool ActivateFetched() => false;

		public static ConfigValue GetValue(string key) => new ConfigValue(values.GetValueOrDefault(key));
	}
}

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name, string parameterName, string parameterValue) => Debug.Log($"[Analytics] {name} {parameterName}={parameterValue}");
		public static void LogEvent(string name, string parameterName, long parameterValue) => Debug.Log($"[Analytics] {name} {parameterName}={parameterValue}");
	}
}
