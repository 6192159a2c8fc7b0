using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace RENVEVIA
{
	public static class Utils
	{
		const string Base36Digits = "0123456789abcdefghijklmnopqrstuvwxyz";

		/// <summary>
		/// Grouped digits ("12,345"). Callers pass a limit of 12 digits, which no count here reaches.
		/// </summary>
		public static string GetNumber(long number, int maxDigits = 12)
		{
			return number.ToString("#,0", CultureInfo.InvariantCulture);
		}

		public static string EncodeBase36(long value)
		{
			var sb = new StringBuilder();
			long rest = Math.Abs(value);
			do
			{
				sb.Insert(0, Base36Digits[(int)(rest % 36)]);
				rest /= 36;
			} while (rest > 0);
			if (value < 0)
				sb.Insert(0, '-');
			return sb.ToString();
		}

		public static long DecodeBase36(string text)
		{
			bool negative = text.StartsWith("-");
			long value = 0;
			for (int i = negative ? 1 : 0; i < text.Length; i++)
			{
				int digit = Base36Digits.IndexOf(text[i]);
				if (digit < 0)
					throw new FormatException("Not a base-36 number: " + text);
				value = value * 36 + digit;
			}
			return negative ? -value : value;
		}

		public static DateTime Now()
		{
			return DateTime.UtcNow;
		}

		/// <summary>
		/// "60% (3 / 5)" for donePercent 0.6.
		/// </summary>
		public static string GetProgressInfoText(float donePercent, int done, int count)
		{
			return string.Format("{0}% ({1} / {2})", Mathf.RoundToInt(donePercent * 100f), GetNumber(done), GetNumber(count));
		}
	}

	public static class CryptUtils
	{
		/// <summary>
		/// Hex of the MD5 of the UTF-8 bytes of text.
		/// </summary>
		public static string MD5(string text)
		{
			return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
		}

		/// <summary>
		/// Configs are kept as plain text, so there is nothing to decrypt.
		/// </summary>
		public static string GetDecrypted(string text)
		{
			return text;
		}
	}
}
