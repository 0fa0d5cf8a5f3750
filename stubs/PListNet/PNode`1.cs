// Stand-in for PListNet, written for this project: a plist node holding one value.
namespace PListNet
{
    public abstract class PNode<T> : PNode
    {
        protected PNode(T value)
        {
            Value = value;
        }

        public T Value { get; }
    }
}
