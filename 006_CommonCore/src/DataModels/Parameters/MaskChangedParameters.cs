/*
 * Immutable mask payload shared by the layer and filter mask events: ID belongs to the layer or
 * the filter, depending on the event, alongside the new mask bitmap.
 */
using System.Windows.Media.Imaging;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// Payload of DocumentEvents.LayerMaskChanged and FilterMaskChanged.
    /// </summary>
    public class MaskChangedParameters
    {
        public MaskChangedParameters(uint id, BitmapSource imageMask)
        {
            ID = id;
            ImageMask = imageMask;
        }

        public uint ID { get; }
        public BitmapSource ImageMask { get; }
    }
}
