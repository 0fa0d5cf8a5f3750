// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: a layer holding an image.
namespace MiplWrapper
{
    public class MiplImageLayer : MiplLayer
    {
        public MiplImageLayer(IMiplImage image, uint id) : base(id)
        {
            Image = image;
        }

        internal IMiplImage Image { get; }
    }
}
