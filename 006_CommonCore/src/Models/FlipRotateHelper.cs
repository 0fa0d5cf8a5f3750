/*
 * Turns a flip/rotate setting into WPF transforms and applies them to bitmaps, and maps normalized
 * points, single coordinates and angles between the unchanged and the flipped/rotated orientation.
 * GetTransform builds a TransformGroup with the rotation first and the flips after it.
 * ApplyFlipRotateTransform wraps the source in a TransformedBitmap with that group and freezes the
 * result. The point, coordinate and angle mappings all switch on info.GetImageOrientation() and
 * treat coordinates as fractions in 0..1, so mirroring an axis is written as 1 - v. All members
 * are static and share no state.
 */
using System;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Extensions;
using MiplWrapper;
using System.Drawing;
using System.Windows;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common.Core.Models
{
	public static class FlipRotateHelper
	{
		public static bool CheckForFlipRotate(FlipRotateInfo info)
		{
			// A null info counts as "no change". Any angle other than RotateNone, or either flip
			// flag, returns true.
			return info != null && (info.Angle != RotationAngle.RotateNone || info.FlipHorizontal || info.FlipVertical);
		}

		/// <summary>
		/// Only the four quarter-turn orientations swap width and height, so 400x300 becomes
		/// 300x400. A quarter turn swaps the sides in both directions, so the same swap recovers
		/// the size from before the turn.
		/// </summary>
		public static Size GetSizeBeforeFlipRotate(Size size, ImageOrientationEnum imageOrientation)
		{
			switch (imageOrientation)
			{
				case ImageOrientationEnum.RotateLeft:
				case ImageOrientationEnum.RotateRight: 
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					return new Size(size.Height, size.Width);
				default:
					return size;
			}
		}

		public static BitmapSource ApplyFlipRotateTransform(BitmapSource source, FlipRotateInfo info)
		{
			// A null source yields null, but info must not be null because GetTransform reads
			// info.Angle.
			if (source == null) return null;
			var transform = GetTransform(info);
			var result = ApplyTransform(source, transform);
			// ApplyTransform already freezes a new TransformedBitmap. This freeze covers the case
			// where the source is returned unchanged, so the result can still be used from other
			// threads.
			if (result.CanFreeze) result.Freeze();
			return result;
		}

		/// <summary>
		/// TransformGroup applies its children in order, so the image is rotated first and then
		/// mirrored. Swapping AttachAngleTransform and AttachFlipTransform would change the result
		/// for any setting with both a quarter turn and a flip.
		/// </summary>
		public static TransformGroup GetTransform(this FlipRotateInfo info)
		{
			var groupTransform = new TransformGroup();
			AttachAngleTransform(groupTransform, info.Angle);
			AttachFlipTransform(groupTransform, info.FlipVertical, info.FlipHorizontal);
			return groupTransform;
		}

		/// <summary>
		/// Maps a point from the unchanged image into the oriented one. For example, RotateLeft
		/// sends (0.2, 0.7) to (1 - 0.7, 0.2) = (0.3, 0.2).
		/// </summary>
		public static Point ApplyFlipRotateTransformPoint(Point sourcePoint, FlipRotateInfo info)
		{
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					return sourcePoint;
				case ImageOrientationEnum.FlipHorizontal:
					return new Point(1 - sourcePoint.X, sourcePoint.Y);
				case ImageOrientationEnum.Rotate180:
					return new Point(1 - sourcePoint.X, 1 - sourcePoint.Y);
				case ImageOrientationEnum.FlipVertical:
					return new Point(sourcePoint.X, 1 - sourcePoint.Y);
				case ImageOrientationEnum.RotateRight:
					return new Point(sourcePoint.Y, sourcePoint.X);
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					return new Point(sourcePoint.Y, 1 - sourcePoint.X);
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					return new Point(1 - sourcePoint.Y, 1 - sourcePoint.X);
				case ImageOrientationEnum.RotateLeft:
					return new Point(1 - sourcePoint.Y, sourcePoint.X);
				default:
					return sourcePoint;
			}
		}

		/// <summary>
		/// Undoes ApplyFlipRotateTransformPoint. The flips and Rotate180 are their own inverses and
		/// match it, while the quarter-turn cases differ. For example, RotateLeft sends (0.3, 0.2)
		/// back to (0.2, 1 - 0.3) = (0.2, 0.7), and FlipHorizontalRotateRight sends (0.7, 0.8) back
		/// to (1 - 0.8, 0.7) = (0.2, 0.7).
		/// </summary>
		public static Point InvertFlipRotateTransformPoint(Point sourcePoint, FlipRotateInfo info)
		{	
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					return sourcePoint;
				case ImageOrientationEnum.FlipHorizontal:
					return new Point(1 - sourcePoint.X, sourcePoint.Y);
				case ImageOrientationEnum.Rotate180:
					return new Point(1 - sourcePoint.X, 1 - sourcePoint.Y);
				case ImageOrientationEnum.FlipVertical:
					return new Point(sourcePoint.X, 1 - sourcePoint.Y);
				case ImageOrientationEnum.RotateRight:
					return new Point(sourcePoint.Y, sourcePoint.X);
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					return new Point(1 - sourcePoint.Y, sourcePoint.X);
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					return new Point(1 - sourcePoint.Y, 1 - sourcePoint.X);
				case ImageOrientationEnum.RotateLeft:
					return new Point(sourcePoint.Y, 1 - sourcePoint.X);
				default:
					return sourcePoint;
			}
		}

		/// <summary>
		/// One-axis counterpart of InvertFlipRotateTransformPoint for a known x. For quarter turns
		/// the value lands on the source Y axis, so setY is called instead of setX. Null callbacks
		/// are skipped, and unmatched orientations call neither.
		/// </summary>
		public static void InvertFlipRotateTransformX(double x, FlipRotateInfo info, Action<double> setX, Action<double> setY)
		{
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					setX?.Invoke(x);
					break;
				case ImageOrientationEnum.FlipHorizontal:
					setX?.Invoke(1 - x);
					break;
				case ImageOrientationEnum.Rotate180:
					setX?.Invoke(1 - x);
					break;
				case ImageOrientationEnum.FlipVertical:
					setX?.Invoke(x);
					break;
				case ImageOrientationEnum.RotateRight:
					setY?.Invoke(x);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					setY?.Invoke(x);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					setY?.Invoke(1 - x);
					break;
				case ImageOrientationEnum.RotateLeft:
					setY?.Invoke(1 - x);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Mirror of InvertFlipRotateTransformX for a known y: quarter turns route the value to
		/// setX, possibly mirrored as 1 - y.
		/// </summary>
		public static void InvertFlipRotateTransformY(double y, FlipRotateInfo info, Action<double> setX, Action<double> setY)
		{
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					setY?.Invoke(y);
					break;
				case ImageOrientationEnum.FlipHorizontal:
					setY?.Invoke(y);
					break;
				case ImageOrientationEnum.Rotate180:
					setY?.Invoke(1 - y);
					break;
				case ImageOrientationEnum.FlipVertical:
					setY?.Invoke(1 - y);
					break;
				case ImageOrientationEnum.RotateRight:
					setX?.Invoke(y);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					setX?.Invoke(1 - y);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					setX?.Invoke(1 - y);
					break;
				case ImageOrientationEnum.RotateLeft:
					setX?.Invoke(y);
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Only folds angles above π down by whole turns, for example 5π/2 to π/2. Values at or
		/// below π, negatives included, pass through unchanged.
		/// </summary>
		private static double NormalizeAngle(double angle)
		{
			while (angle > Math.PI) angle -= 2 * Math.PI;

			return angle;
		}

		public static double ApplyFlipRotateTransformAngle(double angle, FlipRotateInfo info)
		{
			// Moves non-positive angles into (0, 2π] before an offset is added, for example -π/2
			// to 3π/2 and 0 to 2π. The Horizontal and FlipHorizontal cases use the raw angle
			// instead.
			var normalizeAngle = angle > 0 ? angle : 2 * Math.PI - Math.Abs(angle);
			var result = 0d;
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					result = angle;
					break;
				case ImageOrientationEnum.FlipHorizontal:
					result = angle * -1;
					break;
				case ImageOrientationEnum.Rotate180:
					// For example, -π/2 becomes 3π/2, then 3π/2 + π = 5π/2, which NormalizeAngle
					// folds to π/2.
					result = NormalizeAngle(normalizeAngle + Math.PI);
					break;
				case ImageOrientationEnum.FlipVertical:
					result = NormalizeAngle(normalizeAngle + Math.PI) * -1;
					break;
				case ImageOrientationEnum.RotateRight:
					result = NormalizeAngle(normalizeAngle + Math.PI / 2) * -1;
					break;
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					result = NormalizeAngle(normalizeAngle + Math.PI * 3 / 2);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					result = NormalizeAngle(normalizeAngle + Math.PI * 3 / 2) * -1;
					break;
				case ImageOrientationEnum.RotateLeft:
					// For example, π/3 + π/2 = 5π/6, which is not above π and is returned as is.
					result = NormalizeAngle(normalizeAngle + Math.PI / 2);
					break;
				default:
					// An orientation not listed here yields 0.
					return result;
			}

			return result;
		}

		/// <summary>
		/// Reverses ApplyFlipRotateTransformAngle. FlipHorizontalRotateRight and RotateLeft swap
		/// the π/2 and 3π/2 offsets used there. For example, RotateLeft takes 5π/6 to 5π/6 + 3π/2 =
		/// 7π/3, which folds back to π/3.
		/// </summary>
		public static double InvertFlipRotateTransformAngle(double angle, FlipRotateInfo info)
		{
			var normalizeAngle = angle > 0 ? angle : 2 * Math.PI - Math.Abs(angle);
			var result = 0d;
			switch (info.GetImageOrientation())
			{
				case ImageOrientationEnum.Horizontal:
					result = angle;
					break;
				case ImageOrientationEnum.FlipHorizontal:
					result = angle * -1;
					break;
				case ImageOrientationEnum.Rotate180:
					result = NormalizeAngle(normalizeAngle + Math.PI);
					break;
				case ImageOrientationEnum.FlipVertical:
					result = NormalizeAngle(normalizeAngle + Math.PI) * -1;
					break;
				case ImageOrientationEnum.RotateRight:
					result = NormalizeAngle(normalizeAngle + Math.PI / 2) * -1;
					break;
				case ImageOrientationEnum.FlipHorizontalRotateRight:
					result = NormalizeAngle(normalizeAngle + Math.PI / 2);
					break;
				case ImageOrientationEnum.FlipHorizontalRotateLeft:
					result = NormalizeAngle(normalizeAngle + Math.PI * 3 / 2) * -1;
					break;
				case ImageOrientationEnum.RotateLeft:
					result = NormalizeAngle(normalizeAngle + Math.PI * 3 / 2);
					break;
				default:
					return result;

			}
			return result;
		}

		/// <summary>
		/// Each flip is a scale of -1 on one axis. Setting both flips gives the same image as a
		/// 180° turn.
		/// </summary>
		private static void AttachFlipTransform(TransformGroup groupTransform, bool flipVertical, bool flipHorizontal)
		{
			if (flipHorizontal)
			{
				var transformHorizontal = new ScaleTransform(-1, 1);
				groupTransform.Children.Add(transformHorizontal);
			}
			if (flipVertical)
			{
				var transformVertical = new ScaleTransform(1, -1);
				groupTransform.Children.Add(transformVertical);
			}
		}

		private static void AttachAngleTransform(TransformGroup groupTransform, RotationAngle angle)
		{
			// Left null for RotateNone or any other value. AddIfNotNull then adds nothing, so the
			// group can end up empty.
			System.Windows.Media.Transform angleTransformation = null;
			switch (angle)
			{
				case RotationAngle.Rotate90:
					angleTransformation = new RotateTransform(90);
					break;
				case RotationAngle.Rotate180:
					angleTransformation = new RotateTransform(180);
					break;
				case RotationAngle.Rotate270:
					angleTransformation = new RotateTransform(270);
					break;
			}

			groupTransform.Children.AddIfNotNull(angleTransformation);
		}

		private static BitmapSource Transform(BitmapSource source, System.Windows.Media.Transform transform) 
		{
			return new TransformedBitmap(source, transform);
		}

		private static BitmapSource ApplyTransform(BitmapSource source, TransformGroup transform)
		{
			// An empty group means no flip or rotation, so the source is returned without creating
			// a TransformedBitmap.
			if (transform.Children.Count > 0)
			{
				var result = Transform(source, transform);
				result.Freeze();
				return result;
			}
			return source;
		}
	}
}
