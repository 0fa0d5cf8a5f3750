using System.Drawing;

namespace Common.Infrastructure.DataModels
{
    /// <summary>
    /// A crop in image pixels: size, centre, top-left location and angle. Two crops are equal when
    /// all four values are.
    /// </summary>
    public class CropAdjustment
    {
        public Size CropSize { get; set; }

        public Point CropCenter { get; set; }

        public Point CropLocation { get; set; }

        public double CropAngle { get; set; }

        public override bool Equals(object obj)
        {
            return obj is CropAdjustment other
                   && CropSize == other.CropSize
                   && CropCenter == other.CropCenter
                   && CropLocation == other.CropLocation
                   && CropAngle.Equals(other.CropAngle);
        }

        public override int GetHashCode()
        {
            return System.HashCode.Combine(CropSize, CropCenter, CropLocation, CropAngle);
        }
    }
}
