// Stand-in for the part of the vendored SimpleJSON library that src/SimpleJSON lacks (no registry serves it):
// the parsing is handed to System.Text.Json.
using System.Text.Json.Nodes;

namespace SimpleJSON {
	public class JSONNode {
		readonly JsonNode node;
		JSONNode(JsonNode node) { this.node = node; }

		// Malformed text throws System.Text.Json.JsonException.
		public static JSONNode Parse(string aJSON) => new JSONNode(JsonNode.Parse(aJSON));
		public JSONNode this[string aKey] => new JSONNode(node[aKey]);
		public JSONNode this[int aIndex] => new JSONNode(node[aIndex]);
		public override string ToString() => node?.ToJsonString() ?? "null";
	}
}
