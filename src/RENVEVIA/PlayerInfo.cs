/*
 * Stores player values through PrefsValues, keyed by the full type name plus the property name,
 * for example "RENVEVIA.PlayerInfo_UserId". UserId is created as a GUID the first time it is read
 * and then saved.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace RENVEVIA
{
	public class PlayerInfo : PrefsValues
	{
		public string UserId
		{
			get
			{
				var def = Get<string>(null);
				if (string.IsNullOrEmpty(def))
				{
					def = Guid.NewGuid().ToString();
					// Written back through the setter so every later read returns the same ID.
					UserId = def;
				}
				return def;
			}
			set => Set(value);
		}

		public string Name
		{
			get
			{
				string def = Get<string>(null);
				if (string.IsNullOrEmpty(def))
				{
					// The fallback "You" is returned but not stored.
					def = "You";
				}
				return def;
			}
			set => Set(value);
		}

		public long FindHelpers
		{
			get => Get(5L);
			set => Set(value);
		}

		public bool InfinityVisions
		{
			get => Get(false);
			set => Set(value);
		}
	}
}
