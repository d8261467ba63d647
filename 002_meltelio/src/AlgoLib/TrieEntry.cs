/*
 * Pairs a string key with a value, set only through the constructor and printed as [key, value].
 */
namespace AlgoLib
{
    public struct TrieEntry<TValue>
    {
        public TrieEntry(string key, TValue value) : this()
        {
            Key = key;
            Value = value;
        }

        public string Key { get; private set; }
        public TValue Value { get; private set; }

        public override string ToString()
        {
            return string.Format("[{0}, {1}]", Key, Value);
        }
    }
}
