/*
 * Builds keys from a fixed prefix plus the given name, so GetValue and SetValue can use free-form
 * names. For example, "ads" + "adsWanted".
 */
using CodeStage.AntiCheat.ObscuredTypes;

namespace RENVEVIA
{
	public class PrefsHelper : PrefsValues
	{
		string prefix;

		public PrefsHelper(string prefPrefix)
		{
			prefix = prefPrefix;
		}

		protected override string GetKey(string valueName)
		{
			return prefix + valueName;
		}
	}
}
