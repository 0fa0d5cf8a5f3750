using System.Windows;
using System.Windows.Media;
using Common.UI.Helpers;

namespace Common.UI.Extensions;

/// <summary>
/// Control extension methods for getting transform data, flipping, positioning
/// </summary>
public static class ControlExtensions
{
	/// <summary>
	/// Gets angle relative to parent
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <returns>Angle</returns>
	public static double GetAngleBetweenFirstParent(this FrameworkElement child) => GetAngleBetweenParent(child, child?.Parent as FrameworkElement);

	/// <summary>
	/// Gets angle relative to parent
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <param name="parent">Parent <see cref="FrameworkElement"/></param>
	/// <returns>Angle</returns>
	public static double GetAngleBetweenParent(this FrameworkElement child, FrameworkElement parent) => child.TryGetMatrixWithParent(parent, out var matrix) ? MatrixHelper.GetAngleInDegrees(matrix) : 0;

	/// <summary>
	/// Gets scale ratio between first parent <see cref="FrameworkElement"/>
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <returns>Value representing width and height scale ratio</returns>
	public static (double widthScale, double heightScale) GetScaleBetweenFirstParent(this FrameworkElement child) => GetScaleBetweenParent(child, child?.Parent as FrameworkElement);

	/// <summary>
	/// Gets scale ratio between child and parent <see cref="FrameworkElement"/>>
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <param name="parent">Parent <see cref="FrameworkElement"/></param>
	/// <returns>Value representing width and height scale ratio</returns>
	public static (double widthScale, double heightScale) GetScaleBetweenParent(this FrameworkElement child, FrameworkElement parent) => child.TryGetMatrixWithParent(parent, out var matrix) ? MatrixHelper.GetScale(matrix) : (0, 0);

	/// <summary>
	/// Tries to get matrix relative to selected parent.
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <param name="parent">Parent <see cref="FrameworkElement"/></param>
	/// <param name="matrix">Retrieved matrix</param>
	/// <returns>True when process succeeded, otherwise false</returns>
	public static bool TryGetMatrixWithParent(this FrameworkElement child, FrameworkElement parent, out Matrix matrix)
	{
		// False when either element is null or the transform to parent is not a MatrixTransform;
		// callers then return angle 0 or scale (0, 0).
		var result = child.TryGetMatrixTransformWithParent(parent, out var matrixTransform);
		matrix = result ? matrixTransform.Value : default;

		return result;
	}

	/// <summary>
	/// Tries to get <see cref="MatrixTransform"/> relative to selected parent.
	/// </summary>
	/// <param name="child">Child <see cref="FrameworkElement"/></param>
	/// <param name="parent">Parent <see cref="FrameworkElement"/></param>
	/// <param name="matrixTransform">Retrieved <see cref="MatrixTransform"/></param>
	/// <returns>True when process succeeded, otherwise false</returns>
	public static bool TryGetMatrixTransformWithParent(this FrameworkElement child, FrameworkElement parent, out MatrixTransform matrixTransform)
	{
		// The out value must be set on every path; it stays null when either element is null.
		matrixTransform = null;

		// TransformToAncestor requires parent to be a visual ancestor of child.
		if (parent is not null && child is not null)
			matrixTransform = child.TransformToAncestor(parent) as MatrixTransform;

		// Any GeneralTransform that is not a MatrixTransform counts as failure here.
		return matrixTransform is not null;
	}
}
