// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a layer of the engine's stack.
namespace MiplWrapper
{
    public abstract class MiplLayer
    {
        private readonly uint _id;

        protected MiplLayer(uint id)
        {
            _id = id;
        }

        public uint GetId()
        {
            return _id;
        }
    }
}
