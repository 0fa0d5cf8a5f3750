using System.Collections.Generic;
using System.Drawing;
using Common.Core.Interfaces;
using MiplWrapper;

namespace Common.Core.DataModels.History
{
    /// <summary>
    /// The document-wide part of a history step: orientation, crop, active layer and layers.
    /// </summary>
    public class ParsedDocumentState
    {
        public ImageOrientationEnum ImageOrientation { get; set; }
        public ICropAdjustment CropAdjustment { get; set; }
        public int CurrentLayerPos { get; set; }
        public List<HistoryLayerInfo> Layers { get; set; }
        public Size PreferredStateCanvasSize { get; set; }
        public Size PreferredCropImageSize { get; set; }
    }
}
