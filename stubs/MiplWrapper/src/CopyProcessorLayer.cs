// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: one layer of a copied processor.
namespace MiplWrapper
{
    public class CopyProcessorLayer
    {
        public CopyProcessorLayer(MiplLayer layer)
        {
            Layer = layer;
        }

        public MiplLayer Layer { get; }
    }
}
