// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): ObscuredPrefs over PlayerPrefs
// with values stored as they are (no obscuring), and ObscuredBool. See README.md.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	public static class ObscuredPrefs
	{
		/// <summary>
		/// Kept but never read here; the toolkit encrypts stored values with it.
		/// </summary>
		public static string CryptoKey { get; set; }

		public static int GetInt(string key, int defaultValue) => PlayerPrefs.GetInt(key, defaultValue);
		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static float GetFloat(string key, float defaultValue) => PlayerPrefs.GetFloat(key, defaultValue);
		public static void SetFloat(string key, float value) => PlayerPrefs.SetFloat(key, value);
		public static string GetString(string key, string defaultValue) => PlayerPrefs.GetString(key, defaultValue);
		public static void SetString(string key, string value) => PlayerPrefs.SetString(key, value);
		public static bool GetBool(string key, bool defaultValue) => PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
		public static void SetBool(string key, bool value) => PlayerPrefs.SetInt(key, value ? 1 : 0);

		// Stored as text: PlayerPrefs holds no 64-bit integers.
		public static long GetLong(string key, long defaultValue) =>
			long.TryParse(PlayerPrefs.GetString(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out long value) ? value : defaultValue;
		public static void SetLong(string key, long value) => PlayerPrefs.SetString(key, value.ToString(CultureInfo.InvariantCulture));
	}

	public struct ObscuredBool
	{
		/// <summary>
		/// A plain bool, where the toolkit keeps the value encrypted in memory.
		/// </summary>
		private readonly bool value;

		private ObscuredBool(bool value) { this.value = value; }

		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
		public static implicit operator bool(ObscuredBool value) => value.value;
	}
}
