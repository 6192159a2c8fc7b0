// Stand-in for the Firebase SDK (Firebase, Firebase.RemoteConfig, Firebase.Analytics): a remote service,
// so dependencies report Available, remote config keeps its defaults and events are printed. See README.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
	public enum DependencyStatus { Available, UnavailableOther }

	public static class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
	}
}

namespace Firebase.RemoteConfig
{
	public class ConfigInfo
	{
		public DateTime FetchTime { get; internal set; }
	}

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
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static ConfigInfo Info { get; } = new ConfigInfo();

		public static void SetDefaults(IDictionary<string, object> defaults)
		{
			lock (values)
			{
				values.Clear();
				foreach (var pair in defaults) values[pair.Key] = pair.Value;
			}
		}

		public static Task FetchAsync(TimeSpan cacheExpiration)
		{
			Info.FetchTime = DateTime.UtcNow;
			return Task.CompletedTask;
		}

		public static bool ActivateFetched() => false;

		public static ConfigValue GetValue(string key)
		{
			lock (values) return new ConfigValue(values.TryGetValue(key, out object value) ? value : null);
		}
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
