// Stand-in for LitJson's JsonData (not LitJson): a parsed JSON value; objects by name, arrays by index, leaves as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
	public class JsonData
	{
		readonly JsonNode node;

		JsonData(JsonNode node) { this.node = node; }

		// A JSON null becomes a null JsonData, as in LitJson.
		internal static JsonData Wrap(JsonNode node) { return node == null ? null : new JsonData(node); }

		public JsonData this[string name]
		{
			get
			{
				JsonNode v;
				if (!node.AsObject().TryGetPropertyValue(name, out v)) throw new KeyNotFoundException(name);
				return Wrap(v);
			}
		}

		public JsonData this[int index] { get { return Wrap(node.AsArray()[index]); } }

		public int Count
		{
			get
			{
				if (node is JsonArray) return node.AsArray().Count;
				if (node is JsonObject) return node.AsObject().Count;
				throw new InvalidOperationException("JsonData is not a list or an object");
			}
		}

		public string ToJson() { return node.ToJsonString(); }

		// Text of a string, number (whole numbers without a fraction) or bool ("True"/"False"); JSON text of lists and objects.
		public override string ToString()
		{
			switch (node.GetValueKind())
			{
				case JsonValueKind.String: return node.GetValue<string>();
				case JsonValueKind.True: return bool.TrueString;
				case JsonValueKind.False: return bool.FalseString;
				case JsonValueKind.Number:
					long l;
					string raw = node.ToJsonString();
					if (long.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out l)) return l.ToString(CultureInfo.InvariantCulture);
					return double.Parse(raw, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
				default: return ToJson();
			}
		}
	}
}
