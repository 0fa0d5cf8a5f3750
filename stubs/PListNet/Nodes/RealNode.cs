// Stand-in for PListNet, written for this project: a plist node holding a real number.
namespace PListNet.Nodes
{
    public class RealNode : PNode<double>
    {
        public RealNode(double value)
            : base(value)
        {
        }
    }
}
