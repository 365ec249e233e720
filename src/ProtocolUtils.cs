/*
 * Static helpers for protocol strings. EncodeMessage writes a message name and its table as a
 * two-element JSON array, and DecodeMessage splits a name##data packet. StringToHash parses JSON
 * into a Hashtable, and LogHash writes a table as an indented tree to the Unity log.
 */
using System;
using System.Collections;
using UnityEngine;

class ProtocolUtils
{
	const string kLevelPrefix = "    ";

	public static string EncodeMessage(string message, Hashtable data)
	{
		var container = new ArrayList ();
		container.Add (message);
		container.Add (data);
		return MiniJSON.JsonEncode (container);
	}

	public static bool DecodeMessage(string packet, out string message, out string data)
	{
		message = null;
		data = null;
		// Exactly one separator is required: "MOVE##{}" gives MOVE and {}, while "A##B##C" splits
		// into three parts and fails.
		var subStrings = packet.Split (new string[] {"##"}, StringSplitOptions.None);
		if (subStrings.Length != 2) {
			Debug.LogError("[ProtocolUtils] can't decode: root is not a correct format! " + packet);
			return false;
		}

		message = subStrings[0];
		data = subStrings[1];
		return true;
	}

	public static Hashtable StringToHash(string data)
	{
		var result = MiniJSON.JsonDecode (data);
		// Returns null, not an empty table, when the JSON root is an array, a scalar or
		// unparsable.
		if (!(result is Hashtable)) {
			Debug.LogError ("[ProtocolUtils] can't decode: root is not a correct format! " + data);
			return null;
		}

		return result as Hashtable;
	}

	public static void LogHash(Hashtable data)
	{
		// Output starts eight spaces in, and each nested table or list adds four. For example,
		// {a:{b:1}} logs "a:" at eight spaces and "b: 1" at twelve.
		Debug.Log (HashToStr (data, kLevelPrefix + kLevelPrefix));
	}

	private static string HashToStr(Hashtable data, string prefix)
	{
		string result = string.Empty;

		// The foreach casts each key to string, so a table with a non-string key throws
		// InvalidCastException.
		foreach (string key in data.Keys) {
			var value = data[key];
			result += prefix + key + ": ";
			if(value is Hashtable)
			{
				result += "\n";
				result += HashToStr(value as Hashtable, prefix + kLevelPrefix);
			} else if (value is ArrayList) {
				result += "\n";
				result += ArrayToStr(value as ArrayList, prefix + kLevelPrefix);
			}else{
				result += value + "\n";
			}
		}

		return result;
	}

	private static string ArrayToStr(ArrayList array, string prefix)
	{
		string result = string.Empty;

		for(int i = 0; i < array.Count; i++)
		{
			var value = array[i];
			result += prefix + "[" + i + "]: ";
			if(value is Hashtable)
			{
				result += "\n";
				result += HashToStr(value as Hashtable, prefix + kLevelPrefix);
			} else if (value is ArrayList) {
				result += "\n";
				result += ArrayToStr(value as ArrayList, prefix + kLevelPrefix);
			}else{
				result += value + "\n";
			}
		}

		return result;
	}
}
