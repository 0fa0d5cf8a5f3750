// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a layer holding adjustments.
namespace MiplWrapper
{
    public class MiplAdjustmentLayer : MiplLayer
    {
        public MiplAdjustmentLayer(uint id) : base(id)
        {
        }
    }
}
