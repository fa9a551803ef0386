// Stand-in for the SimpleJSON plug-in: JSON.Parse and the JSONNode members the config reader uses; System.Text.Json parses.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string text)
		{
			using (JsonDocument doc = JsonDocument.Parse(text))
			{
				return new JSONNode(doc.RootElement);
			}
		}
	}

	public class JSONNode
	{
		// A missing member reads as a node that equals null and converts to 0, false or "", as in SimpleJSON.
		private static readonly JSONNode s_missing = new JSONNode();

		private readonly List<string> m_keys = new List<string>();
		private readonly List<JSONNode> m_children = new List<JSONNode>();
		private readonly string m_value = "";
		private readonly string m_json = "";
		private readonly bool m_missing;

		private JSONNode()
		{
			m_missing = true;
		}

		internal JSONNode(JsonElement e)
		{
			m_json = e.GetRawText();
			if (e.ValueKind == JsonValueKind.Object)
			{
				foreach (JsonProperty p in e.EnumerateObject())
				{
					m_keys.Add(p.Name);
					m_children.Add(new JSONNode(p.Value));
				}
			}
			else if (e.ValueKind == JsonValueKind.Array)
			{
				foreach (JsonElement c in e.EnumerateArray())
					m_children.Add(new JSONNode(c));
			}
			else
			{
				m_value = e.ValueKind == JsonValueKind.String ? e.GetString() : m_json;
			}
		}

		public JSONNode this[string key]
		{
			get
			{
				// When a key is repeated in the text, the first one is found here, while
				// SimpleJSON keeps the last.
				int i = m_keys.IndexOf(key);
				return i < 0 ? s_missing : m_children[i];
			}
		}

		public IEnumerable<JSONNode> Children { get { return m_children; } }
		public string Value { get { return m_value; } }

		public int AsInt { get { return (int)AsDouble; } }
		public float AsFloat { get { return (float)AsDouble; } }

		public double AsDouble
		{
			get
			{
				double v;
				return double.TryParse(m_value, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0.0;
			}
		}

		public override string ToString()
		{
			return m_json;
		}

		public static bool operator ==(JSONNode a, object b)
		{
			if (ReferenceEquals(a, b))
				return true;
			bool aNull = ReferenceEquals(a, null) || a.m_missing;
			bool bNull = b == null || (b is JSONNode && ((JSONNode)b).m_missing);
			return aNull && bNull;
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return this == obj;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
