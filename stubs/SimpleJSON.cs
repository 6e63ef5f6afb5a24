// Stand-in for the SimpleJSON library: the members that the game calls, with the parsing handed on
// to System.Text.Json.
using System.Text.Json;

namespace SimpleJSON {
	public static class JSON {
		public static JSONNode Parse (string text) => new JSONNode(JsonDocument.Parse(text).RootElement);
	}

	public class JSONNode {
		private readonly JsonElement element;

		internal JSONNode (JsonElement element) {
			this.element = element;
		}

		/// <summary>The member named key, null where there is none.</summary>
		public JSONNode this[string key] =>
			element.ValueKind == JsonValueKind.Object && element.TryGetProperty(key, out var member) ? new JSONNode(member) : null;

		/// <summary>The item at index, null past the end.</summary>
		public JSONNode this[int index] =>
			element.ValueKind == JsonValueKind.Array && index >= 0 && index < element.GetArrayLength() ? new JSONNode(element[index]) : null;

		/// <summary>The plain value: a string without its quotes, anything else as written.</summary>
		public override string ToString () => element.ValueKind == JsonValueKind.String ? element.GetString() : element.GetRawText();

		public static implicit operator string (JSONNode node) => node is null ? null : node.ToString();
	}
}
