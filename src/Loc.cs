/*
 * Looks up text by key in the strings resource, parsed once, and returns the key itself when
 * missing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

public static class Loc
{
	static Dictionary<string, string> Strings;

	public static string GetString(string _key)
	{
		Strings ??= XElement.Parse(Resources.Load<TextAsset>("strings").text).Elements().ToDictionary(s => s.Attribute("k").Value, s => s.Value);
		return Strings.TryGetValue(_key, out string text) ? text : _key;
	}
}
