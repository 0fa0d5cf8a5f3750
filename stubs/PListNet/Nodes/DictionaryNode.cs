// Stand-in for PListNet, written for this project: a plist dictionary; keys keep the order they were
// added in, which is the order they are saved in.
using System.Collections;
using System.Diagnostics.CodeAnalysis;

namespace PListNet.Nodes
{
    public class DictionaryNode : PNode, IEnumerable<KeyValuePair<string, PNode>>
    {
        private readonly OrderedDictionary<string, PNode> _items = new OrderedDictionary<string, PNode>();

        public PNode this[string key]
        {
            get => _items[key];
            set => _items[key] = value;
        }

        public ICollection<string> Keys => _items.Keys;

        public int Count => _items.Count;

        public void Add(string key, PNode value) => _items.Add(key, value);

        public void Add(KeyValuePair<string, PNode> item) => _items.Add(item.Key, item.Value);

        public bool ContainsKey(string key) => _items.ContainsKey(key);

        public bool TryGetValue(string key, [MaybeNullWhen(false)] out PNode value) => _items.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
