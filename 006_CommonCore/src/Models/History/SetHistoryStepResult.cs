/*
 * Carries what one parsed history step produced for the document model to apply: active layer,
 * orientation, crop, saved sizes and mask IDs.
 */
using Common.Core.Interfaces;
using MiplWrapper;
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.Models.History
{
    public class SetHistoryStepResult
    {
        /// <summary>
        /// IDs of layers and filters whose masks changed.
        /// </summary>
        public List<uint> UpdateMaskPreviewLayoutList { get; internal set; }
        public int CurrentLayerPos { get; internal set; }
        public ImageOrientationEnum ImageOrientation { get; internal set; }
        public ICropAdjustment? CropAdjustment { get; internal set; }
        public ILayer CurrentLayer { get; internal set; }
        public Size PreferredCanvasSize { get; internal set; }
        public Size PreferredCropImageSize { get; internal set; }
    }
}
