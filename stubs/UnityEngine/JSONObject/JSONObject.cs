// Stand-in for the JSONObject library (not JSONObject): builds a flat JSON object field by field; ToString gives the JSON text.
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
	static readonly JsonSerializerOptions plain = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
	readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();	// name, JSON value text

	public void AddField(string name, string val) { fields.Add(new KeyValuePair<string, string>(name, val == null ? "null" : Quote(val))); }

	static string Quote(string s) { return JsonSerializer.Serialize(s, plain); }

	public override string ToString()
	{
		StringBuilder sb = new StringBuilder("{");
		foreach (KeyValuePair<string, string> f in fields)
			sb.Append(sb.Length > 1 ? "," : "").Append(Quote(f.Key)).Append(':').Append(f.Value);
		return sb.Append('}').ToString();
	}
}
