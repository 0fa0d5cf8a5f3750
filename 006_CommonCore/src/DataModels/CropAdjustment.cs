/*
 * A value-like record of a crop: Copy makes an independent instance, Equals and GetHashCode use
 * the same four fields, and IsCropAdjustmentChanged compares against an uncropped, unrotated
 * original.
 */
using System;
using System.Drawing;
using Common.Core.Interfaces;

namespace Common.Core.DataModels
{
    /// <summary>
    /// The crop of an image: size, location, centre and angle in the editor's terms.
    /// </summary>
    public class CropAdjustment : ICropAdjustment
    {
        public Size CropSize { get; set; }
        public Point CropCenter { get; set; }
        public Point CropLocation { get; set; }
        public double CropAngle { get; set; }

        public ICropAdjustment Copy()
        {
            // Size and Point are structs, so the copy shares no state with this instance.
            return new CropAdjustment
            {
                CropSize = CropSize,
                CropCenter = CropCenter,
                CropLocation = CropLocation,
                CropAngle = CropAngle
            };
        }

        /// <summary>
        /// Changed unless the crop covers the whole original image without rotation.
        /// </summary>
        public bool IsCropAdjustmentChanged(Size originalSize)
        {
            // CropCenter is not checked. For example, a 4000x3000 original with CropSize
            // 4000x3000, location (0,0) and angle 0 reads as unchanged.
            return CropSize != originalSize || CropLocation != Point.Empty || CropAngle != 0;
        }

        public bool Equals(ICropAdjustment other)
        {
            return other != null
                   && CropSize == other.CropSize
                   && CropCenter == other.CropCenter
                   && CropLocation == other.CropLocation
                   && CropAngle.Equals(other.CropAngle);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ICropAdjustment);
        }

        public override int GetHashCode()
        {
            // Hashes exactly the fields Equals compares, so equal crops hash alike.
            return HashCode.Combine(CropSize, CropCenter, CropLocation, CropAngle);
        }
    }
}
