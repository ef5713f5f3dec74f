/*
 * Provides the two container node types of a JSON tree: JSONArray keeps children in a list by
 * position, and JSONClass keeps them in a dictionary by key. Both override the shared JSONNode
 * indexers, Add, Remove, Children and the text and binary writers, so a tree can be built or
 * walked without knowing each node's kind. Reads of missing entries return a JSONLazyCreator bound
 * to the container instead of null, except the integer indexer of JSONClass. Serialize writes a
 * type tag, the child count, then each child recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace SimpleJSON
{
	public class JSONArray : JSONNode, IEnumerable
	{
		private List<JSONNode> m_List = new List<JSONNode>();
		public override JSONNode this[int aIndex]
		{
			get
			{
				// An out-of-range read returns a lazy creator instead of throwing.
				if (aIndex < 0 || aIndex >= m_List.Count)
					return new JSONLazyCreator(this);
				return m_List[aIndex];
			}
			set
			{
				// An out-of-range write appends, so arr[-1] = x and arr[Count] = x both add x at
				// the end.
				if (aIndex < 0 || aIndex >= m_List.Count)
					m_List.Add(value);
				else
					m_List[aIndex] = value;
			}
		}
		/// <summary>
		/// The key is ignored: reads always give a lazy creator and writes append.
		/// </summary>
		public override JSONNode this[string aKey]
		{
			get { return new JSONLazyCreator(this); }
			set { m_List.Add(value); }
		}
		public override int Count
		{
			get { return m_List.Count; }
		}

		/// <summary>
		/// The key is ignored; the item is appended.
		/// </summary>
		public override void Add(string aKey, JSONNode aItem)
		{
			m_List.Add(aItem);
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_List.Count)
				return null;
			JSONNode tmp = m_List[aIndex];
			m_List.RemoveAt(aIndex);
			return tmp;
		}

		/// <summary>
		/// Returns aNode whether or not it was in the list.
		/// </summary>
		public override JSONNode Remove(JSONNode aNode)
		{
			m_List.Remove(aNode);
			return aNode;
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (JSONNode N in m_List)
					yield return N;
			}
		}
		public IEnumerator GetEnumerator()
		{
			foreach (JSONNode N in m_List)
				yield return N;
		}
		public override string ToString()
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				// The string starts as "[ " of length 2, so a comma is added only once an item has
				// been written.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += N.ToString();
			}
			tmp += " ]";
			return tmp;
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "[ ";
			foreach (JSONNode N in m_List)
			{
				// "[ " has length 2 and each item adds a newline plus indentation, so the length
				// exceeds 3 only after the first item.
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += N.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "]";
			return tmp;
		}

		public override string ToJSON(int prefix)
		{
			// Children are indented by (prefix + 1) * 2 spaces, so a top-level call with prefix 0
			// uses 2 spaces.
			var sPrefix = new string(' ', (prefix + 1) * 2);
			string s = "[ ";
			foreach (JSONNode N in m_List)
			{
				if (s.Length > 3) s += ", ";
				s += "\n" + sPrefix;
				s += N.ToJSON(prefix + 1);
			}
			s += "\n" + sPrefix + "]";
			return s;
		}
		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			// Binary layout: one tag byte, the item count as an int, then each child in list
			// order.
			aWriter.Write((byte)JSONBinaryTag.Array);
			aWriter.Write(m_List.Count);
			for (int i = 0; i < m_List.Count; i++)
			{
				m_List[i].Serialize(aWriter);
			}
		}

	}

	public class JSONClass : JSONNode, IEnumerable
	{
		private Dictionary<string, JSONNode> m_Dict = new Dictionary<string, JSONNode>();
		public override JSONNode this[string aKey]
		{
			get
			{
				// A missing key yields a lazy creator that remembers the key.
				if (m_Dict.ContainsKey(aKey))
					return m_Dict[aKey];
				else
					return new JSONLazyCreator(this, aKey);
			}
			set
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = value;
				else
					m_Dict.Add(aKey, value);
			}
		}

		public override JSONNode this[int aIndex]
		{
			get
			{
				// Position is taken from the dictionary's enumeration order through ElementAt, a
				// linear walk; out of range gives null rather than a lazy creator.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return null;
				return m_Dict.ElementAt(aIndex).Value;
			}
			set
			{
				// An out-of-range write is ignored; a write in range replaces the value under the
				// existing key.
				if (aIndex < 0 || aIndex >= m_Dict.Count)
					return;
				string key = m_Dict.ElementAt(aIndex).Key;
				m_Dict[key] = value;
			}
		}

		public override int Count
		{
			get { return m_Dict.Count; }
		}

		public override void Add(string aKey, JSONNode aItem)
		{
			// A null or empty key is stored under a new GUID string, so keyless items never
			// overwrite each other.
			if (!string.IsNullOrEmpty(aKey))
			{
				if (m_Dict.ContainsKey(aKey))
					m_Dict[aKey] = aItem;
				else
					m_Dict.Add(aKey, aItem);
			}
			else
				m_Dict.Add(Guid.NewGuid().ToString(), aItem);
		}

		public override JSONNode Remove(string aKey)
		{
			if (!m_Dict.ContainsKey(aKey))
				return null;
			JSONNode tmp = m_Dict[aKey];
			m_Dict.Remove(aKey);
			return tmp;
		}

		public override JSONNode Remove(int aIndex)
		{
			if (aIndex < 0 || aIndex >= m_Dict.Count)
				return null;
			var item = m_Dict.ElementAt(aIndex);
			m_Dict.Remove(item.Key);
			return item.Value;
		}

		public override JSONNode Remove(JSONNode aNode)
		{
			try
			{
				// First throws when no value matches under ==; the catch turns that into a null
				// result.
				var item = m_Dict.Where(k => k.Value == aNode).First();
				m_Dict.Remove(item.Key);
				return aNode;
			}
			catch
			{
				return null;
			}
		}

		public override IEnumerable<JSONNode> Children
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> N in m_Dict)
					yield return N.Value;
			}
		}
		/// <summary>
		/// Enumerates key-value pairs, unlike Children, which yields only the values.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
				yield return N;
		}

		public override string ToString()
		{
			string tmp = "{";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				// The string starts as "{" of length 1, so a comma is added only once an entry has
				// been written.
				if (tmp.Length > 2)
					tmp += ", ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\":" + N.Value.ToString();
			}
			tmp += "}";
			return tmp;
		}
		public override string ToString(string aPrefix)
		{
			string tmp = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (tmp.Length > 3)
					tmp += ", ";
				tmp += "\n" + aPrefix + "   ";
				tmp += "\"" + JSONNode.Escape(N.Key) + "\" : " + N.Value.ToString(aPrefix + "   ");
			}
			tmp += "\n" + aPrefix + "}";
			return tmp;
		}

		public override string ToJSON(int prefix)
		{
			var sPrefix = new string(' ', (prefix + 1) * 2);
			string s = "{ ";
			foreach (KeyValuePair<string, JSONNode> N in m_Dict)
			{
				if (s.Length > 3) s += ", ";
				s += "\n" + sPrefix;
				s += string.Format("\"{0}\": {1}", JSONNode.Escape(N.Key), N.Value.ToJSON(prefix + 1));
			}
			s += "\n" + sPrefix + "}";
			return s;
		}

		public override void Serialize (System.IO.BinaryWriter aWriter)
		{
			aWriter.Write((byte)JSONBinaryTag.Class);
			aWriter.Write(m_Dict.Count);
			foreach (string K in m_Dict.Keys)
			{
				// Each entry is written as its key through BinaryWriter.Write(string), which adds
				// a length prefix, followed by the value.
				aWriter.Write(K);
				m_Dict[K].Serialize(aWriter);
			}
		}
	}
}
