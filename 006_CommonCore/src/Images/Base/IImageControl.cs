/*
 * Exposes only the height and width of an image control, as doubles.
 */
namespace Common.Core.Images.Base
{
	public interface IImageControl
	{
		double Height { get; } 
		double Width { get; }
	}
}
