/*
 * Converts image edge flags and a radius, either into a CornerRadius or, for any other target
 * type, into a frozen clip geometry of a rounded rectangle. Both paths share the corner rule: a
 * corner whose edges touch any edge flag gets radius 0 and stays square, and all other corners get
 * the radius. The CornerRadius path reads edges and radius from values 0 and 1 and subtracts the
 * parameter as an inset. The geometry path reads width, height, edges and radius from values 0 to
 * 3.
 */
using Common.Infrastructure.Enums;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Common.GLImageView.Converters;

public class ImageCornersConverter : IMultiValueConverter
{
	public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
	{
		if (targetType == typeof(CornerRadius))
			return GetCornerRadius(values, parameter);

		return GetClipGeometry(values);
	}

	private static CornerRadius GetCornerRadius(object[] values, object parameter)
	{
		if (values is null || values.Length < 2)
			return default;

		var edges = GetEdges(values[0]);
		// The inset is clamped at zero: radius 8 with parameter "2" gives 6, and parameter "10"
		// gives 0.
		var radius = Math.Max(0.0, GetRadius(values[1]) - GetRadius(parameter));
		return GetCornerRadius(edges, radius);
	}

	private static Geometry? GetClipGeometry(object[] values)
	{
		if (values is null || values.Length < 4)
			return null;

		if (values[0] is not double width || values[1] is not double height || width <= 0 || height <= 0)
			return null;

		// Caps the radius at half the shorter side, so arcs never overlap: 100 by 40 with radius
		// 30 gives 20.
		var maxRadius = Math.Min(GetRadius(values[3]), Math.Min(width, height) / 2);
		var corners = GetCornerRadius(GetEdges(values[2]), maxRadius);
		var geometry = new StreamGeometry();
		using (var context = geometry.Open())
			DrawRoundedRectangle(context, width, height, corners);
		// Freezing makes the geometry unmodifiable and usable across threads.
		geometry.Freeze();
		return geometry;
	}

	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new InvalidOperationException();

	private static ImageEdgesEnum GetEdges(object value) => value is ImageEdgesEnum edges ? edges : ImageEdgesEnum.None;

	private static double GetRadius(object value)
	{
		if (value is double radius)
			return radius;
		// A null or non-numeric value gives 0, as does any type other than double or string.
		return double.TryParse(value as string, out radius) ? radius : 0;
	}

	private static CornerRadius GetCornerRadius(ImageEdgesEnum touchedEdges, double radius)
	{
		return new CornerRadius(
			GetCorner(touchedEdges, ImageEdgesEnum.Top | ImageEdgesEnum.Left, radius),
			GetCorner(touchedEdges, ImageEdgesEnum.Top | ImageEdgesEnum.Right, radius),
			GetCorner(touchedEdges, ImageEdgesEnum.Right | ImageEdgesEnum.Bottom, radius),
			GetCorner(touchedEdges, ImageEdgesEnum.Left | ImageEdgesEnum.Bottom, radius));
	}

	private static double GetCorner(ImageEdgesEnum touchedEdges, ImageEdgesEnum cornerEdges, double radius)
	{
		// A corner is square if either of its two edges is touched: touched Top zeroes both
		// TopLeft and TopRight.
		return (touchedEdges & cornerEdges) != ImageEdgesEnum.None ? 0 : radius;
	}

	private static void DrawRoundedRectangle(StreamGeometryContext context, double width, double height, CornerRadius corners)
	{
		// Starts just past the top-left arc and traces clockwise, closing back to this point with
		// a filled, closed figure.
		context.BeginFigure(new Point(corners.TopLeft, 0), true, true);

		LineTo(context, width - corners.TopRight, 0);
		ArcTo(context, width, corners.TopRight, corners.TopRight);

		LineTo(context, width, height - corners.BottomRight);
		ArcTo(context, width - corners.BottomRight, height, corners.BottomRight);

		LineTo(context, corners.BottomLeft, height);
		ArcTo(context, 0, height - corners.BottomLeft, corners.BottomLeft);

		LineTo(context, 0, corners.TopLeft);
		ArcTo(context, corners.TopLeft, 0, corners.TopLeft);
	}

	private static void LineTo(StreamGeometryContext context, double x, double y)
	{
		context.LineTo(new Point(x, y), true, false);
	}

	private static void ArcTo(StreamGeometryContext context, double x, double y, double radius)
	{
		var point = new Point(x, y);
		// A zero radius gives a straight segment to the corner point, so that corner is drawn
		// square.
		if (radius <= 0)
		{
			context.LineTo(point, true, false);
			return;
		}

		context.ArcTo(point, new Size(radius, radius), 0, false, SweepDirection.Clockwise, true, false);
	}
}
