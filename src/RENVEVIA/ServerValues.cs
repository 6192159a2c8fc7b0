/*
 * Holds values that Firebase Remote Config can override. Init stores the app version, registers
 * the current values as defaults and starts a fetch. When the fetch succeeds, the continuation
 * activates the result and reads the values back. Until then, the properties keep their local
 * values, such as AdsMinSeconds 140.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using System;
using UnityEngine;
using Firebase.RemoteConfig;

namespace RENVEVIA
{
	public class ServerValues
	{
		public int AdsMinSeconds { get; private set; } = 140;

		public string AppWantedVerion { get; private set; }

		public int ServerConfigVersion { get; private set; }

		public void Init(string appVersion)
		{
			AppWantedVerion = appVersion;
			SetDefaults();
			FetchAsyncFromServer();
		}

		// Start a fetch request.
		void FetchAsyncFromServer()
		{
			// A zero cache expiration makes every fetch go to the server instead of reusing cached
			// values.
			Task fetchTask = FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero);
			fetchTask.ContinueWith( (task) => {
				// A cancelled or failed fetch keeps the current values, and nothing retries it.
				if (task.IsCanceled || task.IsFaulted)
				{ 
					return;
				}
					
				RefreshValues();
			});
		}

		void SetDefaults()
		{
			Dictionary<string, object> defaults = new Dictionary<string, object>();

			// These keys must match the names read in RefreshValues.
			defaults.Add("AppWantedVerion", AppWantedVerion);
			defaults.Add("ServerConfigVersion", ServerConfigVersion);
			defaults.Add("AdsMinSeconds", AdsMinSeconds);

			FirebaseRemoteConfig.SetDefaults(defaults);
		}

		void RefreshValues()
		{
			FirebaseRemoteConfig.ActivateFetched();

			AppWantedVerion = FirebaseRemoteConfig.GetValue("AppWantedVerion").StringValue;
			// LongValue is cast to int, so a server value outside the int range wraps.
			ServerConfigVersion = (int)FirebaseRemoteConfig.GetValue("ServerConfigVersion").LongValue;
			AdsMinSeconds = (int)FirebaseRemoteConfig.GetValue("AdsMinSeconds").LongValue;
		}
	}
}
