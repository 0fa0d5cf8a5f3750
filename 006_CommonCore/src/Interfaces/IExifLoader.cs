/*
 * Reads image facts from a file: color depth, size, batch EXIF data and metadata.
 */
using System.Drawing;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface IExifLoader
	{
		int GetColorDepth(string fileName);

		Size GetImageSize(string fileName);

		BatchExifData ReadBatchExif(string fileName);

		ExifDataWrapper ReadMetadata(string path);
	}
}
