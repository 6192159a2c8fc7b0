/*
 * Base class for values stored in ObscuredPrefs. Subclass properties call Get and Set with no
 * name, so CallerMemberName supplies the property name and GetKey turns it into a storage key.
 * Both methods choose the ObscuredPrefs call from the value's type. DateTime is stored as ticks in
 * a long, and any other type is neither read nor written.
 */
using System;
using System.Runtime.CompilerServices;
using CodeStage.AntiCheat.ObscuredTypes;

namespace RENVEVIA
{
	public class PrefsValues
	{
		protected virtual string GetKey(string propertyName)
		{
			// Default key is the full type name, "_" and the member, such as
			// "RENVEVIA.Settings_Sounds". Renaming the class or property changes the key, and
			// stored values are no longer found.
			return this.GetType() + "_" + propertyName;
		}

		protected T Get<T>(T def, [CallerMemberName] string propertyName = null)
		{
			var key = GetKey(propertyName);

			// Dispatch uses the boxed default's runtime type, so T must be exactly long, int,
			// float or bool for these branches.
			if (def is long)
				return (T)(object)ObscuredPrefs.GetLong(key, (long)(object)def);
			if (def is int)
				return (T)(object)ObscuredPrefs.GetInt(key, (int)(object)def); 
			if (def is float)
				return (T)(object)ObscuredPrefs.GetFloat(key, (float)(object)def);
			if (def is bool)
				return (T)(object)ObscuredPrefs.GetBool(key, (bool)(object)def);
			// string is matched by typeof(T) rather than "is", because a null default would fail
			// an "is string" test.
			if (typeof(T) == typeof(string))
				return (T)(object)ObscuredPrefs.GetString(key, (string)(object)def);
			if (def is DateTime)
			{
				// -1 marks a date that was never stored; any negative stored value returns def.
				long time = ObscuredPrefs.GetLong(key, -1);
				if (time < 0)
					return def;
				return (T)(object)new DateTime(time);
			}

			return def;
		}

		protected void Set<T>(T value, [CallerMemberName] string propertyName = null)
		{
			var key = GetKey(propertyName);

			if (value is long)
			{
				ObscuredPrefs.SetLong(key, (long)(object)value);
				return;
			}
			if (value is int)
			{
				ObscuredPrefs.SetInt(key, (int)(object)value);
				return;
			}
			if (value is float)
			{
				ObscuredPrefs.SetFloat(key, (float)(object)value);
				return;
			}
			if (value is bool)
			{
				ObscuredPrefs.SetBool(key, (bool)(object)value);
				return;
			}
			// A null string fails this test and is not written.
			if (value is String)
			{
				ObscuredPrefs.SetString(key, (string)(object)value);
				return;
			}
			if (value is DateTime)
			{
				DateTime date = (DateTime)(object)value;
				ObscuredPrefs.SetLong(key, date.Ticks);
				return;
			}
		}

		/// <summary>
		/// Passes valueName explicitly, so it replaces the caller's member name as the key source.
		/// </summary>
		public T GetValue<T>(string valueName, T def)
		{
			return Get(def, valueName);
		}

		public void SetValue<T>(string valueName, T value)
		{
			Set(value, valueName);
		}
	}
}
