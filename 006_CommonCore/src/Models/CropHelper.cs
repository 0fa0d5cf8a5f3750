using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using PListNet.Nodes;
using System.Collections.Generic;
using System.Drawing;
using System;
using Common.Core.DataModels;
using MiplWrapper;
using Common.Infrastructure.Common.Document;

namespace Common.Core.Models
{
    /// <summary>
    /// Crop helper
    /// </summary>
    public static class CropHelper
    {
        /// <summary>
        /// Tries to get size from crop info string
        /// </summary>
        /// <param name="cropInfo">Crop info string</param>
        /// <param name="size">Out. Size</param>
        /// <returns></returns>
        public static bool TryGetSize(string cropInfo, out Size size)
        {
            // Null or empty input gives false and a zero size without any parsing.
            if (string.IsNullOrEmpty(cropInfo))
            {
                size = new Size();
                return false;
            }

            // Text that does not load as a dictionary becomes null, and the overload then returns
            // false.
            return TryGetSize(PListHelper.LoadNodeFromString(cropInfo) as DictionaryNode, out size);
        }

        /// <summary>
        /// Tries to get size from crop info dictionary
        /// </summary>
        /// <param name="cropNode">Crop info node</param>
        /// <param name="size">Out. Size</param>
        /// <returns></returns>
        public static bool TryGetSize(DictionaryNode cropNode, out Size size)
        {
            // Missing keys leave that dimension at zero, yet the method still returns true.
            size = new Size();

            if (cropNode == null)
            {
                return false;
            }

            foreach (KeyValuePair<string, PListNet.PNode> keyValueCrop in cropNode)
            {
                switch (keyValueCrop.Key)
                {
                    // These key spellings must match the stored documents exactly; renaming them
                    // breaks reading.
                    case "cropRectWidht":
                        // The value must be a real node, otherwise the cast throws. The cast to
                        // int truncates: 12.9 becomes 12.
                        size.Width = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;
                    case "cropRectHeight":
                        size.Height = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;
                }
            }

            return true;
        }

        /// <summary>
        /// Tries to get image size from crop info dictionary
        /// </summary>
        /// <param name="cropNode">Crop info node</param>
        /// <param name="size">Out. Size</param>
        /// <returns></returns>
        public static bool TryGetImageSize(DictionaryNode cropNode, out Size size)
        {
            size = new Size();

            if (cropNode == null)
            {
                return false;
            }

            foreach (KeyValuePair<string, PListNet.PNode> keyValueCrop in cropNode)
            {
                switch (keyValueCrop.Key)
                {
                    // These spellings must match the stored document keys exactly.
                    case "imageSizeWidht":
                        size.Width = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;
                    case "imageSizeHeight":
                        size.Height = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Tries to parse crop adjustment from crop info string
        /// </summary>
        /// <param name="cropInfo">Crop info string</param>
        /// <param name="cropAdjustment">Out. Crop adjustment</param>
        /// <returns>True if was parsed</returns>
        public static bool TryParse(string cropInfo, out ICropAdjustment cropAdjustment)
        {
            if (string.IsNullOrEmpty(cropInfo))
            {
                cropAdjustment = null;
                return false;
            }

            return TryParse(PListHelper.LoadNodeFromString(cropInfo) as DictionaryNode, out cropAdjustment);
        }

        /// <summary>
        /// Tries to parse crop adjustment from crop info dictionary
        /// </summary>
        /// <param name="cropNode">Crop info node</param>
        /// <param name="cropAdjustment">Out. Crop adjustment</param>
        /// <returns>True if was parsed</returns>
        public static bool TryParse(DictionaryNode cropNode, out ICropAdjustment cropAdjustment)
        {
            // Absent keys stay zero; a non-real value under any handled key throws an invalid cast
            // exception.
            if (cropNode == null)
            {
                cropAdjustment = null;
                return false;
            }

            Size cropSize = new Size();
            Point cropLocation = new Point();
            Size imageSize = new Size();
            double cropAngle = 0;
            
            foreach (KeyValuePair<string, PListNet.PNode> keyValueCrop in cropNode)            
            {
                switch (keyValueCrop.Key)
                {                    
                    case "cropRectWidht":
                        cropSize.Width = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;                    
                    case "cropRectHeight":
                        cropSize.Height = (int)(((RealNode)keyValueCrop.Value).Value);                     
                        break;                    
                    case "cropRectX":
                        cropLocation.X = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;                    
                    case "cropRectY":
                        cropLocation.Y = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;                   
                    // Aspect ratio keys are read past on purpose and do not affect the result.
                    case "aspectRatioWidht":
                        break;
                    case "aspectRatioHeight":
                        break;
                    case "rotation":
                        // Rotation keeps full precision; the document angle is converted later in
                        // GetCropAdjustment.
                        cropAngle = ((RealNode)keyValueCrop.Value).Value;                
                        break;                    
                    case "imageSizeWidht":
                        imageSize.Width = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;                    
                    case "imageSizeHeight":
                        imageSize.Height = (int)(((RealNode)keyValueCrop.Value).Value);
                        break;
                }
            }

            cropAdjustment = GetCropAdjustment(cropSize, cropLocation, imageSize, cropAngle);
            return true;
        }

        /// <summary>
        /// Tries to parse crop adjustment from <see cref="CropAdjustmentWrapper"/>
        /// </summary>
        /// <param name="stateCropAdjustment">Crop adjustment</param>
        /// <param name="cropAdjustment">Out. Crop adjustment</param>
        /// <returns>True if was parsed</returns>
        public static bool TryParse(CropAdjustmentWrapper stateCropAdjustment, out ICropAdjustment cropAdjustment)
        {
            // An all-default wrapper counts as "no crop" and returns false.
            if (stateCropAdjustment.Equals(default(CropAdjustmentWrapper)))
            {
                cropAdjustment = null;
                return false;
            }

            // Fractional parts are truncated by the int casts.
            Size cropSize = new Size((int) stateCropAdjustment.CropRectWidth, (int) stateCropAdjustment.CropRectHeight);
            Point cropLocation = new Point((int) stateCropAdjustment.CropRectX, (int) stateCropAdjustment.CropRectY);
            Size imageSize = new Size((int) stateCropAdjustment.ImageSizeWidth, (int) stateCropAdjustment.ImageSizeHeight);
            float cropAngle = stateCropAdjustment.Rotation;

            cropAdjustment = GetCropAdjustment(cropSize, cropLocation, imageSize, cropAngle);
            return true;
        }

        /// <summary>
        /// Changes crop adjustment size according to canvas size
        /// </summary>
        /// <param name="cropAdjustment">Current crop adjustment</param>
        /// <param name="oldSize">Current size of canvas</param>
        /// <param name="newSize">New size of canvas</param>
        /// <returns>Changed crop adjustment or null if parameters are invalid</returns>
        public static ICropAdjustment ChangeCropCanvasSize(ICropAdjustment cropAdjustment, Size oldSize,
            Size newSize)
        {
            // A null crop or an empty old or new size returns null; an empty size means both
            // dimensions are zero.
            if (cropAdjustment == null || oldSize.IsEmpty || newSize.IsEmpty)
            {
                return null;
            }

            // A zero old width on its own still passes the empty check and divides by zero, giving
            // infinity or NaN.
            double stretchWidth = (double) newSize.Width / oldSize.Width;
            double stretchHeight = (double) newSize.Height / oldSize.Height;

            // Example: old width 1000, new width 500 gives a stretch of 0.5, so a crop width of
            // 301 becomes 150.5, which rounds to 150 with banker's rounding.
            Size newCropSize = new Size(
                (int) Math.Round(cropAdjustment.CropSize.Width * stretchWidth),
                (int) Math.Round(cropAdjustment.CropSize.Height * stretchHeight));

            Point newCropLocation = new Point(
                (int) Math.Round(cropAdjustment.CropLocation.X * stretchWidth),
                (int) Math.Round(cropAdjustment.CropLocation.Y * stretchHeight));

            // The angle is copied as it is; the center is derived from the rescaled rectangle.
            return new CropAdjustment
            {
                CropAngle = cropAdjustment.CropAngle,
                CropLocation = newCropLocation,
                CropSize = newCropSize,
                CropCenter = CropDataConverter.GetCenterCrop(newCropSize, newCropLocation)
            };
        }

        /// <summary>
        /// Converts document values to editor values; the location conversion uses the raw document
        /// angle, not the converted one.
        /// </summary>
        private static CropAdjustment GetCropAdjustment(Size cropSize, Point cropLocation, Size imageSize,
            double cropAngle)
        {
            double adjustedAngle = CropDataConverter.AngleConvertFromDocument(cropAngle);
            Point adjustedLocation =
                CropDataConverter.CropLocationFromDocument(cropAngle, cropLocation, imageSize, cropSize);
            // The center comes from the converted location, so the two steps must run in this
            // order.
            Point cropCenter = CropDataConverter.GetCenterCrop(cropSize, adjustedLocation);

            return new CropAdjustment
            {
                CropAngle = adjustedAngle, CropLocation = adjustedLocation,
                CropSize = cropSize, CropCenter = cropCenter
            };
        }
    }
}
