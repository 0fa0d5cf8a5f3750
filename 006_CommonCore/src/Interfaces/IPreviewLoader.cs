/*
 * Loads thumbnails and previews of image files at a requested size. Three of the four calls return
 * an IResult wrapper, while GetPreview returns an IPreviewImage directly.
 */
using System.Drawing;
using System.Windows.Media.Imaging;
using Common.Core.Images.Base;
using Common.Core.Models.Image;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IPreviewLoader {
		/// <summary>
		/// GetThumbnail takes a guid in addition to what OpenThumbnail takes.
		/// </summary>
		IResult<IMiplImage> GetThumbnail(string fileName, string guid, Size requestedSize, ImageOpenFlagWrapper flag);
		IPreviewImage GetPreview(string fileName, Size requestedSize);
		IResult<BitmapFrame> GetPreviewFromImageData(MiplImageData data, Size size);
		IResult<IMiplImage> OpenThumbnail(string fileName, Size requestedSize, ImageOpenFlagWrapper flag);
	}
}
