// Stand-in for PListNet, written for this project: a plist node holding a boolean.
namespace PListNet.Nodes
{
    public class BooleanNode : PNode<bool>
    {
        public BooleanNode(bool value)
            : base(value)
        {
        }
    }
}
