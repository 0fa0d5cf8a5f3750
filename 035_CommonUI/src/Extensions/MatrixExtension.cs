using System;
using System.Windows.Media;
using Common.UI.Helpers;

namespace Common.UI.Extensions;

/// <summary>
/// <see cref="Matrix"/> extension methods
/// </summary>
public static class MatrixExtension
{
	/// <summary>
	/// Gets angle in degrees of given <see cref="Matrix"/>
	/// </summary>
	/// <param name="matrix">Given <see cref="Matrix"/></param>
	/// <returns>Angle in degrees</returns>
	public static double GetAngleInDegrees(this Matrix matrix) => AngleHelper.RadiansToDegrees(Math.Atan2(matrix.M12, matrix.M11));

	/// <summary>
	/// Gets flip values of <see cref="Matrix"/>
	/// </summary>
	/// <param name="matrix"><see cref="Matrix"/></param>
	/// <returns>Values representing horizontal and vertical flip</returns>
	public static double GetFlip(this Matrix matrix)
	{
		// The signs of M11 and M22 give the mirroring per axis. The result is 1 when neither or
		// both axes are flipped and -1 when exactly one is. It is 0 when either is zero, e.g. for
		// a 90 degree rotation, where M11 is 0.
		var flipHorizontal = matrix.M11;
		var flipVertical = matrix.M22;
		var x = Math.Sign(flipHorizontal) * Math.Sign(flipVertical);

		return x;
	}

	/// <summary>
	/// Converts <see cref="MatrixData"/> to <see cref="Matrix"/>
	/// </summary>
	/// <param name="matrixData"><see cref="MatrixData"/> to be converted</param>
	/// <returns><see cref="Matrix"/> value based on given <see cref="MatrixData"/></returns>
	public static Matrix ToMatrix(this Common.ImageProcessing.Primitives.MatrixData matrixData)
		=> new(matrixData.M11, matrixData.M12, matrixData.M21, matrixData.M22, matrixData.OffsetX, matrixData.OffsetY);
}
