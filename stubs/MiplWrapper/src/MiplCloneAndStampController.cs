// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the engine's clone and stamp tool on one layer.
// Knows only the size of its layer's image.
using System.Drawing;

namespace MiplWrapper
{
    public class MiplCloneAndStampController
    {
        internal MiplCloneAndStampController(IResultFactory resultFactory, Size layerSize)
        {
            ResultFactory = resultFactory;
            LayerSize = layerSize;
        }

        internal IResultFactory ResultFactory { get; }

        internal Size LayerSize { get; }
    }
}
