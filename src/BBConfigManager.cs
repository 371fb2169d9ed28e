using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The game's settings and texts: the section's temporary entries first, then the book's, then the
/// config file's (the resource "BBConfig", a JSON object of strings).
/// </summary>
public class BBConfigManager
	{
	private static BBConfigManager sharedManager;

	private Hashtable fileConfig;
	private Hashtable bookConfig = new Hashtable ();
	private Hashtable tempConfig = new Hashtable ();

	public static BBConfigManager instance
		{
		get
			{
			if (sharedManager == null)
				sharedManager = new BBConfigManager ();
			return sharedManager;
			}
		}

	public BBConfigManager()
		{
		TextAsset configFile = Resources.Load ("BBConfig") as TextAsset;
		fileConfig = BBSystemHelper.objectFromJSON (configFile.text) as Hashtable;
		}

	public string stringForKey(string key)
		{
		if (key == null)
			return null;
		foreach (Hashtable config in new Hashtable[]{tempConfig, bookConfig, fileConfig})
			{
			if (config.ContainsKey (key))
				return config[key] as string;
			}
		return null;
		}

	public bool boolForKey(string key)
		{
		string value = stringForKey (key);
		if (value == null)
			return false;
		value = value.Trim ().ToLower ();
		return value == "true" || value == "yes" || value == "1";
		}

	public int intForKey(string key)
		{
		return BBSystemHelper.intFromHashObject (stringForKey (key));
		}

	/// <summary>
	/// "r,g,b" or "r,g,b,a" in 0-255; white when the key is missing.
	/// </summary>
	public Color colorForKey(string key)
		{
		string[] parts = stringArrayForKey (key);
		if (parts.Length < 3)
			return Color.white;
		float alpha = parts.Length > 3 ? BBSystemHelper.intFromHashObject (parts[3]) / 255f : 1f;
		return new Color (BBSystemHelper.intFromHashObject (parts[0]) / 255f, BBSystemHelper.intFromHashObject (parts[1]) / 255f,
			BBSystemHelper.intFromHashObject (parts[2]) / 255f, alpha);
		}

	public string[] stringArrayForKey(string key)
		{
		string value = stringForKey (key);
		if (value == null)
			return new string[0];
		string[] parts = value.Split (new char[]{','});
		for (int i = 0; i < parts.Length; i++)
			parts[i] = parts[i].Trim ();
		return parts;
		}

	public string externalFileCode
		{
		get { return stringForKey ("external file code") ?? string.Empty; }
		}

	public void addBookConfigEntry(string key, string value)
		{
		bookConfig[key] = value;
		BBNotificationServer.instance.postNotification ("BBConfigDidUpdate");
		}

	public void resetTempConfig()
		{
		tempConfig.Clear ();
		BBNotificationServer.instance.postNotification ("BBConfigDidUpdate");
		}

	public void addTempConfigEntries(Hashtable entries)
		{
		foreach (DictionaryEntry entry in entries)
			tempConfig[entry.Key] = entry.Value;
		BBNotificationServer.instance.postNotification ("BBConfigDidUpdate");
		}

	/// <summary>
	/// True while the filter record hides its content: an empty value ends filtering, any other
	/// value names a config key and the content shows only when that key is true.
	/// </summary>
	public static bool checkFilter(Hashtable record)
		{
		string filter = record["value"] as string;
		if (filter == null || filter.Length == 0)
			return false;
		return !instance.boolForKey (filter);
		}
	}
