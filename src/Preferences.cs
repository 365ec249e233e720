using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tree of settings. Each slot (a member number, or "Settings" for what all slots share) is one
/// JSON string in PlayerPrefs under the slot name, written on every change; nodes are made on
/// first use. Save on any node saves PlayerPrefs.
/// </summary>
public class Preferences
{
	static Dictionary<string, Preferences> slots = new Dictionary<string, Preferences>();

	protected Preferences root;
	protected string slot;
	protected string json;
	protected Hashtable values;

	protected Preferences(string slot, string json)
	{
		root = this;
		this.slot = slot;
		this.json = json;
		values = MiniJSON.JsonDecode(json) as Hashtable ?? new Hashtable();
	}

	protected Preferences(Preferences root, Hashtable values)
	{
		this.root = root;
		this.values = values;
	}

	/// <summary>
	/// Every caller gets the same slot object, so all see its values at once, until PlayerPrefs
	/// holds other text for the slot (read again from the file, say); then the slot is read anew.
	/// </summary>
	public static Preferences GetSlot(string name)
	{
		Preferences prefs;
		string json = PlayerPrefs.GetString(name);
		if (!slots.TryGetValue(name, out prefs) || prefs.json != json)
		{
			prefs = new Preferences(name, json);
			slots[name] = prefs;
		}
		return prefs;
	}

	public Preferences GetNode(string name)
	{
		Hashtable node = values[name] as Hashtable;
		if (node == null)
		{
			node = new Hashtable();
			values[name] = node;
		}
		return new Preferences(root, node);
	}

	public int GetInt(string key)
	{
		return GetInt(key, 0);
	}

	public int GetInt(string key, int def)
	{
		return values.ContainsKey(key) ? Convert.ToInt32(values[key]) : def;
	}

	public float GetFloat(string key, float def)
	{
		return values.ContainsKey(key) ? Convert.ToSingle(values[key]) : def;
	}

	public string GetString(string key)
	{
		return GetString(key, string.Empty);
	}

	public string GetString(string key, string def)
	{
		return values.ContainsKey(key) ? Convert.ToString(values[key]) : def;
	}

	public bool GetBool(string key)
	{
		return values.ContainsKey(key) && Convert.ToBoolean(values[key]);
	}

	public void SetInt(string key, int value)
	{
		values[key] = value;
		root.Write();
	}

	public void SetFloat(string key, float value)
	{
		values[key] = value;
		root.Write();
	}

	public void SetString(string key, string value)
	{
		values[key] = value;
		root.Write();
	}

	public void SetBool(string key, bool value)
	{
		values[key] = value;
		root.Write();
	}

	/// <summary>
	/// Removes every value and child node under this node.
	/// </summary>
	public void Clear()
	{
		values.Clear();
		root.Write();
	}

	public void Save()
	{
		PlayerPrefs.Save();
	}

	protected void Write()
	{
		json = MiniJSON.JsonEncode(values);
		PlayerPrefs.SetString(slot, json);
	}
}
