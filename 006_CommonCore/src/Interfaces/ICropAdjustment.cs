/*
 * Describes a crop by size, center, location and angle, with copying, equality, and a change check
 * against the original size.
 */
using System;
using System.Drawing;

namespace Common.Core.Interfaces
{
    public interface ICropAdjustment : IEquatable<ICropAdjustment>
	{
		Size CropSize { get; set; }
		Point CropCenter { get; set; }
		Point CropLocation { get; set; }
		double CropAngle { get; set; }

        ICropAdjustment Copy();
        bool IsCropAdjustmentChanged(Size originalSize);
    }
}
