// Stand-in for PListNet, written for this project: a plist node holding an integer.
namespace PListNet.Nodes
{
    public class IntegerNode : PNode<long>
    {
        public IntegerNode(long value)
            : base(value)
        {
        }
    }
}
