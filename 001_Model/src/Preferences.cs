using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tree of settings. Each slot (a member number, or "Settings" for what all slots share) is kept
/// in PlayerPrefs as one JSON string under the slot name; nodes are made on first use. Save on any
/// node writes its whole slot.
/// </summary>
public class Preferences
{
	static Dictionary<string, Preferences> slots = new Dictionary<string, Preferences>();

	protected string slot;
	protected Hashtable values;

	protected Preferences(string slot, Hashtable values)
	{
		this.slot = slot;
		this.values = values;
	}

	/// <summary>
	/// The same slot object is handed out on every call, so unsaved values are seen by all users.
	/// </summary>
	public static Preferences GetSlot(string name)
	{
		Preferences prefs;
		if (!slots.TryGetValue(name, out prefs))
		{
			Hashtable values = PlayerPrefs.HasKey(name) ? MiniJSON.JsonDecode(PlayerPrefs.GetString(name)) as Hashtable : null;
			prefs = new Preferences(name, values ?? new Hashtable());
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
		return new Preferences(slot, node);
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
	}

	public void SetFloat(string key, float value)
	{
		values[key] = value;
	}

	public void SetString(string key, string value)
	{
		values[key] = value;
	}

	public void SetBool(string key, bool value)
	{
		values[key] = value;
	}

	/// <summary>
	/// Removes every value and child node under this node.
	/// </summary>
	public void Clear()
	{
		values.Clear();
	}

	public void Save()
	{
		PlayerPrefs.SetString(slot, MiniJSON.JsonEncode(slots[slot].values));
		PlayerPrefs.Save();
	}
}
