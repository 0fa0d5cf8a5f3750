/*
 * Computes integer System.Drawing sizes for an image: the maximum size, the fit-to-screen size and
 * the low-quality size. Some overloads are bounded by a grid or by an explicit maximum width and
 * height.
 */
using System.Drawing;

namespace Common.Infrastructure.Interfaces.Image
{
	public interface IImageSizeCalculator
	{
		Size GetMaxPossibleImageSize(Size imageSize);
		Size GetMaxPossibleImageSize(Size imageSize, int gridWidth, int gridHeight);
		Size GetFitToScreenImageSize(Size imageSize);
		Size GetLowImageSize(Size imageSize, int gridWidth, int gridHeight);
		Size GetMaxImageSize(Size imageSize, int maxImageWidth, int maxImageHeight);
	}
}
