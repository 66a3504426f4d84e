// Stand-in for the JSONObject script (global JSONObject, its v1 API): a parsed JSON value read through GetField,
// HasField and .str .i .f .b .list. The parsing is System.Text.Json's.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject
{
	static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };

	// A string value; null for any other kind of value.
	public string str;
	// A number, as a whole number (decimals cut off) and as a float.
	public long i;
	public float f;
	public bool b;
	// The items of an array, or the values of an object in their order.
	public List<JSONObject> list = new List<JSONObject>();
	readonly List<string> keys = new List<string>();

	public JSONObject(string json)
	{
		using (JsonDocument document = JsonDocument.Parse(json, options))
		{
			Read(document.RootElement);
		}
	}

	JSONObject(JsonElement element)
	{
		Read(element);
	}

	void Read(JsonElement element)
	{
		switch (element.ValueKind)
		{
			case JsonValueKind.Object:
				foreach (JsonProperty property in element.EnumerateObject())
				{
					keys.Add(property.Name);
					list.Add(new JSONObject(property.Value));
				}
				break;
			case JsonValueKind.Array:
				foreach (JsonElement item in element.EnumerateArray())
					list.Add(new JSONObject(item));
				break;
			case JsonValueKind.String:
				str = element.GetString();
				break;
			case JsonValueKind.Number:
				double number = element.GetDouble();
				i = element.TryGetInt64(out long whole) ? whole : (long)number;
				f = (float)number;
				break;
			case JsonValueKind.True:
				b = true;
				break;
		}
	}

	public bool HasField(string name)
	{
		return keys.Contains(name);
	}

	// The value of that key of an object; null if there is no such key.
	public JSONObject GetField(string name)
	{
		int index = keys.IndexOf(name);
		return index < 0 ? null : list[index];
	}
}
