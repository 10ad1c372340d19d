// Stand-in for LitJson's JsonMapper (not LitJson): parses JSON text into JsonData (parsing by System.Text.Json).
using System.Text.Json.Nodes;

namespace LitJson
{
	public class JsonMapper
	{
		public static JsonData ToObject(string json) { return JsonData.Wrap(JsonNode.Parse(json)); }
	}
}
