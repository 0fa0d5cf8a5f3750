// Stand-in for PListNet, written for this project: a plist node holding a string.
namespace PListNet.Nodes
{
    public class StringNode : PNode<string>
    {
        public StringNode(string value)
            : base(value)
        {
        }
    }
}
