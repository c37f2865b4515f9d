// Replacement for the Boomlagoon.JSON library, written from its callers and handing the parsing
// and writing on to System.Text.Json.
using System.Text.Json.Nodes;

namespace Boomlagoon.JSON
{
	public class JSONObject
	{
		internal JsonObject node;

		public JSONObject () : this (new JsonObject ()) { }
		JSONObject (JsonObject node) { this.node = node; }

		/// <summary>
		/// Empty or bad text, or text that is not an object, gives null.
		/// </summary>
		public static JSONObject Parse (string text)
		{
			try { return Wrap (JsonNode.Parse (text) as JsonObject); }
			catch (System.Exception) { return null; }
		}

		public JSONValue this [string key]
		{
			get { return new JSONValue (node.TryGetPropertyValue (key, out JsonNode value) ? value : null); }
			set { node [key] = value.node; }
		}

		public void Add (string key, JSONValue value) { node.Add (key, value.node); }
		public bool ContainsKey (string key) { return node.ContainsKey (key); }
		public override string ToString () { return node.ToJsonString (); }

		internal static JSONObject Wrap (JsonObject node) { return node == null ? null : new JSONObject (node); }
	}

	public class JSONValue
	{
		internal JsonNode node;
		internal JSONValue (JsonNode node) { this.node = node; }

		/// <summary>
		/// Null unless the value is a string.
		/// </summary>
		public string Str { get { return node is JsonValue v && v.TryGetValue (out string s) ? s : null; } }
		public double Number { get { return node is JsonValue v && v.TryGetValue (out double d) ? d : 0; } }
		public JSONObject Obj { get { return JSONObject.Wrap (node as JsonObject); } }

		public static implicit operator JSONValue (string s) { return new JSONValue (JsonValue.Create (s)); }
		public static implicit operator JSONValue (double d) { return new JSONValue (JsonValue.Create (d)); }
		public static implicit operator JSONValue (JSONObject o) { return new JSONValue (o.node); }
	}
}
