/*
 * Makes preview images from a bitmap frame, encoded bytes or image info. The last overload returns
 * Common.Infrastructure.Images.IPreviewImage, a different type from the other two.
 */
using System.Windows.Media.Imaging;
using Common.ImageProcessing.Primitives;

namespace Common.Core.Images.Base
{
	public interface IPreviewImageFactory
	{
		IPreviewImage CreatePreview(BitmapFrame preview);

		IPreviewImage CreatePreview(byte[] stream, BitmapCacheOption bitmapCacheOption);

		Common.Infrastructure.Images.IPreviewImage CreatePreview(ICommonImageInfo imageInfo);
	}
}
