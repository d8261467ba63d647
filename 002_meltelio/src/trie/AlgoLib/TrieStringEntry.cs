/*
 * Mutable string key/value pair whose public fields start as empty strings and print as [key,
 * value].
 */
namespace trie.AlgoLib
{
	public class TrieStringEntry
	{
		public TrieStringEntry(string key, string value) : this()
		{
			Key = key;
			Value = value;
		}

		public string Key = "";
		public string Value = "";

		public TrieStringEntry()
		{
		}

		public override string ToString()
		{
			return string.Format("[{0}, {1}]", Key, Value);
		}
	}
}
