using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// JSON through Newtonsoft.Json.
/// </summary>
[System.Runtime.InteropServices.ComVisible(false)]
public static class C2Json {
	public static string ToJSON(object o) {
		return JsonConvert.SerializeObject(o);
	}

	public static T ToObject<T>(string s) {
		return JsonConvert.DeserializeObject<T>(s);
	}

	/// <summary>
	/// Objects come back as Dictionary&lt;string, object&gt;, arrays as List&lt;object&gt;.
	/// </summary>
	public static object Parse(string s) {
		return Plain(Read(s));
	}

	// Dates stay the text that the JSON holds.
	static JToken Read(string s) {
		using (var r = new JsonTextReader(new System.IO.StringReader(s)) { DateParseHandling = DateParseHandling.None })
			return JToken.ReadFrom(r);
	}

	static object Plain(JToken t) {
		switch (t.Type) {
			case JTokenType.Object:
				return ((JObject)t).Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
			case JTokenType.Array:
				return t.Select(Plain).ToList();
			default:
				return ((JValue)t).Value;
		}
	}

	/// <summary>
	/// Puts each property of a JSON object into d as text, keyed upper-cased and trimmed.
	/// </summary>
	public static void fillZalsalinColl(Dictionary<string, string> d, string json) {
		foreach (var p in ((JObject)Read(json)).Properties()) {
			d[p.Name.ToUpper().Trim()] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Formatting.None);
		}
	}
}
