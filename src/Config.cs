/*
 * Loads XML TextAssets from Resources and turns chosen child elements into arrays of records.
 * Points and Tasks are parsed once, on first access. Comics, upgrades and decor are parsed again
 * on each Read call into public static fields, which callers read afterward. Coins are clamped
 * here too.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

/// <summary>
/// Reads the game's XML data from Resources into the records of XmlParse.cs: attribute names are
/// field names, int[] fields are comma lists.
/// </summary>
public static class Config
{
	static ImportedObject[] PointsRead;
	static ImportedTask[] TasksRead;
	public static ImportedObject[][] Strips, Decorations;
	public static ImportedAnimation[][] Animations;
	public static UpgradedObject[] Upgrades;

	public static ImportedObject[] Points
	{
		// ??= parses the file only on the first access and caches the array.
		get { return PointsRead ??= Read<ImportedObject>(Load("points"), "point"); }
	}

	public static ImportedTask[] Tasks
	{
		get { return TasksRead ??= Read<ImportedTask>(Load("tasks"), "task"); }
	}

	public static void ReadComixConfig(int _num)
	{
		XElement[] strips = Load("comics" + _num).Elements().ToArray();
		Strips = strips.Select(s => Read<ImportedObject>(s, "o")).ToArray();
		Animations = strips.Select(s => Read<ImportedAnimation>(s, "a")).ToArray();
	}

	public static void ReadUpgradesConfig()
	{
		Upgrades = Read<UpgradedObject>(Load("upgrades"), "upgrade");
	}

	public static void ReadDecorConfig()
	{
		Decorations = Load("decor").Elements().Select(d => Read<ImportedObject>(d, "o")).ToArray();
	}

	public static void CounterCoinsMax()
	{
		// Both coin counts are held to 0 through 99000.
		Reg.Coins = new Point(Math.Clamp(Reg.Coins.x, 0, 99000), Math.Clamp(Reg.Coins.y, 0, 99000));
	}

	static XElement Load(string _name)
	{
		return XElement.Parse(Resources.Load<TextAsset>(_name).text);
	}

	static T[] Read<T>(XElement _parent, string _name) where T : new()
	{
		// Each element named _name becomes one T, in document order.
		return _parent.Elements(_name).Select(e =>
		{
			// item is held as object, so SetValue writes into it even when T is a struct.
			object item = new T();
			foreach (XAttribute attr in e.Attributes())
			{
				// Every attribute must name a public field of T.
				FieldInfo field = typeof(T).GetField(attr.Name.LocalName);
				// int[] fields split on commas ("1,2,3"). Other types convert with invariant
				// culture, so decimals use a dot.
				field.SetValue(item, field.FieldType == typeof(int[]) ? attr.Value.Split(',').Select(int.Parse).ToArray() : Convert.ChangeType(attr.Value, field.FieldType, CultureInfo.InvariantCulture));
			}
			return (T)item;
		}).ToArray();
	}
}
