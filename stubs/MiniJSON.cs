// Replaces the MiniJSON library: jsonDecode and toJson hand the parsing and writing on to Newtonsoft.Json.
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MiniJSON
{
	static readonly JsonSerializerSettings settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

	// Objects become Hashtable, arrays ArrayList, numbers double; text that does not parse gives null.
	public static object jsonDecode(string json)
	{
		if (json == null)
			return null;
		try
		{
			return Convert(JsonConvert.DeserializeObject<JToken>(json, settings));
		}
		catch (JsonException)
		{
			return null;
		}
	}

	static object Convert(JToken t)
	{
		switch (t == null ? JTokenType.Null : t.Type)
		{
			case JTokenType.Object:
				var h = new Hashtable();
				foreach (var p in (JObject)t)
					h[p.Key] = Convert(p.Value);
				return h;
			case JTokenType.Array:
				var a = new ArrayList();
				foreach (var e in t)
					a.Add(Convert(e));
				return a;
			case JTokenType.Integer:
			case JTokenType.Float:
				return (double)t;
			case JTokenType.Boolean:
				return (bool)t;
			case JTokenType.Null:
				return null;
			default:
				return (string)t;
		}
	}
}

public static class MiniJsonExtensions
{
	public static string toJson(this Hashtable obj)
	{
		return JsonConvert.SerializeObject(obj);
	}
}
