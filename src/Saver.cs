using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// The game's save store: text values by key, kept in memory and written by Save() to a file under
/// Application.persistentDataPath. A missing key reads as "", 0 or false.
/// </summary>
public static class Saver
{
	static Dictionary<string, string> Values;

	static string SavePath
	{
		get { return Path.Combine(Application.persistentDataPath, "Save.txt"); }
	}
	static Dictionary<string, string> Data
	{
		get
		{
			if (Values == null) Load();
			return Values;
		}
	}
	public static void Load()
	{
		Values = new Dictionary<string, string>();
		if (!File.Exists(SavePath)) return;
		foreach (string Line in File.ReadAllLines(SavePath))
		{
			int Tab = Line.IndexOf('\t');
			if (Tab > 0) Values[Menus.NUnEscapeURL(Line.Substring(0, Tab))] = Menus.NUnEscapeURL(Line.Substring(Tab + 1));
		}
	}
	public static void Save()
	{
		List<string> Lines = new List<string>();
		foreach (KeyValuePair<string, string> Pair in Data) Lines.Add(Menus.NEscapeURL(Pair.Key) + "\t" + Menus.NEscapeURL(Pair.Value));
		File.WriteAllLines(SavePath, Lines);
	}
	public static void Set(string Key, string Value)
	{
		Data[Key] = Value ?? string.Empty;
	}
	public static void Set(string Key, bool Value)
	{
		Data[Key] = Value ? "1" : "0";
	}
	public static void Set(string Key, int Value)
	{
		SetInt(Key, Value);
	}
	/// <summary>
	/// Each int is stored with a checksum, so GetSecureInt can tell a value that was edited outside
	/// the game.
	/// </summary>
	public static void SetInt(string Key, int Value)
	{
		Data[Key] = Value.ToString();
		Data[Key + "#"] = Menus.Hash(Key + Value.ToString());
	}
	public static string Get(string Key)
	{
		string Value;
		return Data.TryGetValue(Key, out Value) ? Value : string.Empty;
	}
	public static int GetInt(string Key)
	{
		int Value;
		return int.TryParse(Get(Key), out Value) ? Value : 0;
	}
	public static bool GetBoolean(string Key)
	{
		return Get(Key) == "1";
	}
	/// <summary>
	/// An int whose checksum does not match reads as 0.
	/// </summary>
	public static int GetSecureInt(string Key)
	{
		if (Get(Key + "#") != Menus.Hash(Key + GetInt(Key).ToString())) return 0;
		return GetInt(Key);
	}
}
