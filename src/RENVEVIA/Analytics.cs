/*
 * Wraps Firebase Analytics so events are sent as a category and an action. The category becomes
 * the event name, and the action and value become a parameter. Every overload does nothing in
 * debug builds.
 */
using UnityEngine;
using Firebase.Analytics;

namespace RENVEVIA
{
	public class Analytics
	{
		public enum Action
		{
			none,
			grid,
			levelDone,
			levelTime,
			open,
			use,
			done,
			click,
			rewarded,
			show,
		}

		public enum Category
		{
			Info,
			Shop,
			Windows,
			Game,
			GameHelpers,
			Level,
			Tutorial,
			NoAds,
			Rate,
			Intersititial,
			RewardedVideo,
		}

		bool LoggingEnabled()
		{
			return !Debug.isDebugBuild;
		}

		public void LogEvent(Category category, Action action, string value)
		{
			// Enum names are passed as text. For example, Category.RewardedVideo with Action.show
			// becomes event "RewardedVideo" with parameter "show".
			LogEvent(category.ToString(), action.ToString(), value);
		}

		public void LogEvent(string category, string action, string value = null)
		{
			if (!LoggingEnabled())
			{
				return;
			}

			// Sends the event name, parameter name and string value; value may be null when left
			// at its default.
			FirebaseAnalytics.LogEvent(category, action, value);
		}

		public void LogEvent(string category, string parameterName, long parameterValue)
		{
			if (!LoggingEnabled())
			{
				return;
			}

			FirebaseAnalytics.LogEvent(category, parameterName, parameterValue);
		}
	}
}
