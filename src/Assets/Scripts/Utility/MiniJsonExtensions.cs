using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// JSON extensions: dictionaries to JSON text and JSON text to a Hashtable.
/// </summary>
public static class MiniJsonExtensions
{
	/// <summary>
	/// The JSON text of the dictionary. Lists become arrays, numbers and bools stay as they are, other values
	/// are written as their text.
	/// </summary>
	public static string to_json(this IDictionary obj)
	{
		using (var stream = new MemoryStream())
		{
			using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
			{
				write_value(writer, obj);
			}
			return Encoding.UTF8.GetString(stream.ToArray());
		}
	}

	/// <summary>
	/// The Hashtable the JSON text holds; null when it holds no object.
	/// </summary>
	public static Hashtable hash_table_from_json(this string json)
	{
		return JSONUtility.decode_json(json) as Hashtable;
	}

	private static void write_value(Utf8JsonWriter writer, object value)
	{
		if (value == null)
		{
			writer.WriteNullValue();
		}
		else if (value is string || value is char || value is Enum)
		{
			writer.WriteStringValue(value.ToString());
		}
		else if (value is bool)
		{
			writer.WriteBooleanValue((bool)value);
		}
		else if (value is float)
		{
			writer.WriteNumberValue((float)value);
		}
		else if (value is double || value is decimal)
		{
			writer.WriteNumberValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
		}
		else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
		{
			writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
		}
		else if (value is ulong)
		{
			writer.WriteNumberValue((ulong)value);
		}
		else if (value is IDictionary)
		{
			writer.WriteStartObject();
			foreach (DictionaryEntry entry in (IDictionary)value)
			{
				writer.WritePropertyName(entry.Key.ToString());
				write_value(writer, entry.Value);
			}
			writer.WriteEndObject();
		}
		else if (value is IEnumerable)
		{
			writer.WriteStartArray();
			foreach (var item in (IEnumerable)value)
			{
				write_value(writer, item);
			}
			writer.WriteEndArray();
		}
		else
		{
			writer.WriteStringValue(value.ToString());
		}
	}
}
