// Stand-in for PListNet, written for this project: a plist array, nodes in order.
using System.Collections;

namespace PListNet.Nodes
{
    public class ArrayNode : PNode, IEnumerable<PNode>
    {
        private readonly List<PNode> _items = new List<PNode>();

        public PNode this[int index]
        {
            get => _items[index];
            set => _items[index] = value;
        }

        public int Count => _items.Count;

        public void Add(PNode item) => _items.Add(item);

        public IEnumerator<PNode> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
