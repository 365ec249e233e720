// Stands in for MiniJSON (the modified variant with a decoder into public fields); Newtonsoft.Json reads and writes the text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JSON objects decode to Hashtable, arrays to ArrayList, numbers to double. Plain objects encode
/// by their public fields, named by JSPropertyAttribute where present; enums encode as numbers.
/// </summary>
public static class MiniJSON
{
	/// <summary>
	/// Returns null when the text is not valid JSON.
	/// </summary>
	public static object JsonDecode(string json)
	{
		JToken token;
		if (!TryParse(json, out token))
		{
			return null;
		}
		return ToValue(token);
	}

	/// <summary>
	/// Fills the public fields of target from a JSON object and returns it; returns null when the
	/// text is not valid JSON or not an object.
	/// </summary>
	public static T JsonDecode<T>(T target, string json)
	{
		Hashtable table = JsonDecode(json) as Hashtable;
		if (table == null)
		{
			return default(T);
		}
		Fill(target, table);
		return target;
	}

	public static string JsonEncode(object json)
	{
		StringWriter text = new StringWriter(CultureInfo.InvariantCulture);
		using (JsonTextWriter writer = new JsonTextWriter(text))
		{
			Write(writer, json);
		}
		return text.ToString();
	}

	static bool TryParse(string json, out JToken token)
	{
		token = null;
		if (json == null)
		{
			return false;
		}
		try
		{
			// Newtonsoft's reader also accepts comments and single-quoted strings, which
			// MiniJSON's own parser rejects as invalid JSON.
			JsonTextReader reader = new JsonTextReader(new StringReader(json));
			reader.DateParseHandling = DateParseHandling.None;
			reader.FloatParseHandling = FloatParseHandling.Double;
			token = JToken.ReadFrom(reader);
			return !reader.Read();
		}
		catch (JsonException)
		{
			return false;
		}
	}

	static object ToValue(JToken token)
	{
		switch (token.Type)
		{
		case JTokenType.Object:
			Hashtable table = new Hashtable();
			foreach (JProperty property in ((JObject)token).Properties())
			{
				table[property.Name] = ToValue(property.Value);
			}
			return table;
		case JTokenType.Array:
			ArrayList list = new ArrayList();
			foreach (JToken item in (JArray)token)
			{
				list.Add(ToValue(item));
			}
			return list;
		case JTokenType.Integer:
		case JTokenType.Float:
			return (double)token;
		case JTokenType.Boolean:
			return (bool)token;
		case JTokenType.String:
			return (string)token;
		default:
			return null;
		}
	}

	static string FieldName(FieldInfo field)
	{
		JSPropertyAttribute property = (JSPropertyAttribute)Attribute.GetCustomAttribute(field, typeof(JSPropertyAttribute));
		return property != null && property.Name != null ? property.Name : field.Name;
	}

	static void Fill(object target, Hashtable table)
	{
		foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			string name = FieldName(field);
			if (!table.ContainsKey(name) || (table[name] == null && field.FieldType.IsValueType))
			{
				continue;
			}
			field.SetValue(target, Convert(table[name], field.FieldType));
		}
	}

	static object Convert(object value, Type type)
	{
		if (value == null || type == typeof(object) || type.IsInstanceOfType(value))
		{
			return value;
		}
		Type underlying = Nullable.GetUnderlyingType(type);
		if (underlying != null)
		{
			return Convert(value, underlying);
		}
		if (type.IsEnum)
		{
			return value is string ? Enum.Parse(type, (string)value, true) : Enum.ToObject(type, System.Convert.ToInt64(value));
		}
		if (type == typeof(string))
		{
			return System.Convert.ToString(value, CultureInfo.InvariantCulture);
		}
		if (type.IsPrimitive || type == typeof(decimal))
		{
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
		ArrayList list = value as ArrayList;
		if (list != null && type.IsArray)
		{
			Array array = Array.CreateInstance(type.GetElementType(), list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				array.SetValue(Convert(list[i], type.GetElementType()), i);
			}
			return array;
		}
		// A list class of the project (Tabs : List<ShopTab>) takes its items' type from List<T>.
		Type listType = type;
		while (listType != null && !(listType.IsGenericType && listType.GetGenericTypeDefinition() == typeof(List<>)))
			listType = listType.BaseType;
		if (list != null && listType != null)
		{
			IList result = (IList)Activator.CreateInstance(type);
			foreach (object item in list)
			{
				result.Add(Convert(item, listType.GetGenericArguments()[0]));
			}
			return result;
		}
		Hashtable table = value as Hashtable;
		if (table != null && type.IsGenericType && typeof(IDictionary).IsAssignableFrom(type))
		{
			IDictionary result = (IDictionary)Activator.CreateInstance(type);
			Type[] arguments = type.GetGenericArguments();
			foreach (DictionaryEntry entry in table)
			{
				result[Convert(entry.Key, arguments[0])] = Convert(entry.Value, arguments[1]);
			}
			return result;
		}
		if (table != null)
		{
			object result = Activator.CreateInstance(type, true);
			Fill(result, table);
			return result;
		}
		throw new InvalidCastException("MiniJSON: can't put " + value.GetType().Name + " into " + type.Name);
	}

	static void Write(JsonWriter writer, object value)
	{
		if (value == null)
		{
			writer.WriteNull();
		}
		else if (value is string || value is char)
		{
			writer.WriteValue(value.ToString());
		}
		else if (value is Enum)
		{
			writer.WriteValue(System.Convert.ToInt64(value));
		}
		else if (value is IConvertible)
		{
			writer.WriteValue(value);
		}
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(System.Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
				Write(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (object item in (IEnumerable)value)
			{
				Write(writer, item);
			}
			writer.WriteEndArray();
		}
		else
		{
			writer.WriteStartObject();
			foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				writer.WritePropertyName(FieldName(field));
				Write(writer, field.GetValue(value));
			}
			writer.WriteEndObject();
		}
	}
}

/// <summary>
/// Names the JSON key of a field for MiniJSON.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class JSPropertyAttribute : Attribute
{
	public string Name { get; set; }
}
