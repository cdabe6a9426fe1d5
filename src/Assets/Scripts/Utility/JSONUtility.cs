using System.Collections;
using System.Text.Json;

/// <summary>
/// Decodes JSON text into Hashtables (objects), ArrayLists (arrays), doubles (numbers), strings, bools and nulls.
/// </summary>
public static class JSONUtility
{
	/// <summary>
	/// Decodes the JSON text; null when it is not valid JSON.
	/// </summary>
	public static object decode_json(string json)
	{
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		try
		{
			using (var document = JsonDocument.Parse(json))
			{
				return decode_element(document.RootElement);
			}
		}
		catch (JsonException)
		{
			return null;
		}
	}

	private static object decode_element(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				var table = new Hashtable();
				foreach (var property in element.EnumerateObject())
				{
					table[property.Name] = decode_element(property.Value);
				}
				return table;
			case JsonValueKind.Array:
				var list = new ArrayList();
				foreach (var item in element.EnumerateArray())
				{
					list.Add(decode_element(item));
				}
				return list;
			case JsonValueKind.String:
				return element.GetString();
			case JsonValueKind.Number:
				return element.GetDouble();
			case JsonValueKind.True:
				return true;
			case JsonValueKind.False:
				return false;
			default:
				return null;
		}
	}
}
