using System.Collections.Generic;

namespace trie.AlgoLib
{
	/// <summary>
	/// String keys stored one character a node; a node that ends a key holds its entry.
	/// </summary>
	public class StringTrie
	{
		class Node
		{
			public Dictionary<char, Node> Children = new Dictionary<char, Node>();
			public TrieStringEntry Entry;
		}

		Node m_Root = new Node();

		/// <summary>
		/// Adding a key again replaces its value.
		/// </summary>
		public void Add(string key, string value)
		{
			Node node = m_Root;
			foreach (char c in key)
			{
				Node next;
				if (!node.Children.TryGetValue(c, out next))
				{
					next = new Node();
					node.Children.Add(c, next);
				}
				node = next;
			}
			node.Entry = new TrieStringEntry(key, value);
		}

		public bool ContainsKey(string key)
		{
			Node node = m_Root;
			foreach (char c in key)
			{
				if (!node.Children.TryGetValue(c, out node))
				{
					return false;
				}
			}
			return null != node.Entry;
		}

		/// <summary>
		/// Finds the longest key that text starts with, e.g. keys "ab" and "abc" in "abcd" give "abc".
		/// value is left as it was when no key starts the text.
		/// </summary>
		public bool TryGetValueEx(string text, ref string value)
		{
			TrieStringEntry found = null;
			Node node = m_Root;
			foreach (char c in text)
			{
				if (!node.Children.TryGetValue(c, out node))
				{
					break;
				}
				if (null != node.Entry)
				{
					found = node.Entry;
				}
			}
			if (null == found)
			{
				return false;
			}
			value = found.Value;
			return true;
		}
	}
}
