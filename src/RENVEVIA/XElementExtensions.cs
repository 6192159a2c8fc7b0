/*
 * Converts the trimmed text of an XML attribute or child element with the invariant culture,
 * reading Color from hex digits; GetDictionary applies the same conversion to lists of items
 * grouped under a key attribute.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace RENVEVIA
{
	/// <summary>
	/// Typed reads of config XML: a missing or unreadable value gives the default.
	/// </summary>
	public static class XElementExtensions
	{
		public static T AttributeValue<T>(this XElement node, string name, T def)
		{
			XAttribute attribute = node.Attribute(name);
			return attribute == null ? def : Parse(attribute.Value, def);
		}

		public static T ChildValue<T>(this XElement node, string name, T def)
		{
			XElement child = node.Element(name);
			return child == null ? def : Parse(child.Value, def);
		}

		/// <summary>
		/// For each child named element, keyed by its keyAttribute: the values of its item children.
		/// </summary>
		public static Dictionary<string, List<T>> GetDictionary<T>(this XElement node, string keyAttribute, string element, string item)
		{
			var dictionary = new Dictionary<string, List<T>>();
			foreach (XElement child in node.Elements(element))
			{
				// Elements without the key attribute are skipped, a repeated key keeps only the
				// last element's list, and an item that fails to parse becomes default(T), such as
				// 0 for int.
				string key = child.AttributeValue(keyAttribute, (string)null);
				if (key != null)
					dictionary[key] = child.Elements(item).Select(e => Parse(e.Value, default(T))).ToList();
			}
			return dictionary;
		}

		static T Parse<T>(string text, T def)
		{
			text = text.Trim();
			try
			{
				if (typeof(T) == typeof(Color))
					return (T)(object)ParseColor(text);
				return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
			}
			catch (Exception e) when (e is FormatException || e is OverflowException)
			{
				return def;
			}
		}

		// "#RRGGBB".
		static Color ParseColor(string text)
		{
			string hex = text.TrimStart('#');
			if (hex.Length != 6)
				throw new FormatException("Not a colour: " + text);
			uint value = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
			// For "#FF8000" the value is 0xFF8000: red 255/255 = 1, green 128/255 ≈ 0.50, blue 0,
			// and alpha 1. Any other length, such as "#FFF", fails the length check, and Parse
			// turns that into the default.
			return new Color((value >> 16) / 255f, (value >> 8 & 0xFF) / 255f, (value & 0xFF) / 255f);
		}
	}
}
