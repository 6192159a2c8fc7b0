/*
 * Stores user settings in prefs under keys built from the class and property names. Sounds also
 * mutes or unmutes all audio.
 */
using UnityEngine;

namespace RENVEVIA
{
	public class Settings : PrefsValues
	{
		public bool Notifications
		{
			get => Get(true);
			set => Set(value);
		}

		public bool Sounds
		{
			get => Get(true);
			set
			{
				// Volume changes only when the property is set; reading it does not touch
				// AudioListener.
				AudioListener.volume = value ? 1f : 0f;
				Set(value);
			}
		}

		public int Language
		{
			get => Get(0);
			set => Set(value);
		}

		public bool TutorialDone
		{
			get => Get(false);
			set => Set(value);
		}
	}
}
