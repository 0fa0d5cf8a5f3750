// Stand-in for the MiplWrapper image engine library, written for this project: a layer holding adjustments.
namespace MiplWrapper
{
    public class MiplAdjustmentLayer : MiplLayer
    {
        public MiplAdjustmentLayer(uint id) : base(id)
        {
        }
    }
}
