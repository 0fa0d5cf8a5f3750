/*
 * Reads rotation and scale from WPF affine matrices, builds copies that add an offset, invert or
 * apply a crop rotation, and maps points and sizes through them. Matrix is a value type, so no
 * method changes the caller's matrix.
 */
using System.Windows;
using System.Windows.Media;
using Common.ImageProcessing.Primitives;

namespace Common.UI.Helpers;

public static class MatrixHelper
{
    public static double GetAngleInDegrees(Matrix matrix)
    {
        // For a rotation by θ, WPF stores M11 = cos θ and M21 = -sin θ, so Atan2 yields -θ and the
        // negation gives θ in degrees.
        return AngleHelper.RadiansToDegrees(Math.Atan2(matrix.M21, matrix.M11)) * -1;
    }

    public static (double, double) GetScale(Matrix matrix)
    {
        // Each axis scale is the length of its row vector, signed by the diagonal term so that a
        // mirrored axis reports a negative scale.
        var scaleX = Math.Sign(matrix.M11) * GetHypotenuse(matrix.M11, matrix.M12);
        var scaleY = Math.Sign(matrix.M22) * GetHypotenuse(matrix.M21, matrix.M22);

        return (scaleX, scaleY);
    }

    public static Matrix RotateMatrixTransform(Matrix matrix, double angle, Point center)
    {
        matrix.RotateAt(angle, center.X, center.Y);

        return matrix;
    }

    public static Matrix CopyMatrixTransform(Matrix matrix)
    {
        var m = new Matrix();
        m.Append(matrix);

        return m;
    }

    public static Matrix GetPixelTransformMatrix(Matrix matrix, Point offset, double scale)
    {
        var m = CopyMatrixTransform(matrix);
        m.OffsetX += offset.X;
        m.OffsetY += offset.Y;
        // The offset is added before inverting, so the result maps screen points back to source
        // coordinates and is then scaled; Invert throws InvalidOperationException on a singular
        // matrix.
        m.Invert();
        m.Scale(scale, scale);

        return m;
    }

    public static Matrix GetImageTransformMatrix(Matrix matrix)
    {
        var m = CopyMatrixTransform(matrix);
        m.Invert();

        return m;
    }

    public static Matrix GetTransformMatrix(Matrix matrix, Point offset)
    {
        var m = CopyMatrixTransform(matrix);
        m.OffsetX -= offset.X;
        m.OffsetY -= offset.Y;

        return m;
    }

    public static Point GetTransformedPoint(Matrix matrix, Point point)
    {
        return matrix.Transform(point);
    }

    public static Size GetTransformedSize(Matrix matrix, Size size)
    {
        // The result is the bounding box of the transformed rectangle, so 100 x 50 rotated by 90
        // degrees becomes 50 x 100.
        var rect = new Rect(new Point(0, 0), size);
        rect.Transform(matrix);
        return rect.Size;
    }

    public static Point GetTransformedPointWithOffset(Matrix matrix, Point point, Point offset)
    {
        return matrix.Transform(new Point(-offset.X + point.X, -offset.Y + point.Y));
    }

    public static Point GetTransformedPointToPixel(Matrix matrix, Point point, Point offset, double scale)
    {
        var transformedPoint = matrix.Transform(new Point(-offset.X + point.X, -offset.Y + point.Y));
        return new Point(Math.Round(transformedPoint.X * scale), Math.Round(transformedPoint.Y * scale));
    }


    public static Matrix GetActualCropTransform(System.Drawing.Point location, int width, int height, double angle)
    {
        var matrix = Matrix.Identity;
        matrix.Translate(location.X, location.Y);
        // Prepending applies the rotation about the crop's centre before the move to location;
        // width / 2 is integer division, so a 101-pixel width rotates about 50.
        matrix.RotateAtPrepend(angle, width / 2, height / 2);

        return matrix;
    }

    public static double GetHypotenuse(double a, double b)
    {
        return Math.Sqrt(a * a + b * b);
    }
}
