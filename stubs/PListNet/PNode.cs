// Stand-in for PListNet, written for this project: the base of every plist node.
namespace PListNet
{
    public abstract class PNode
    {
    }
}
