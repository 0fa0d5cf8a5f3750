using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace Common.UI.Extensions;

/// <summary>
/// Image transformation extensions
/// </summary>
public static class ImageExtension
{
	/// <summary>
	/// Converts <see cref="Bitmap"/> to <see cref="BitmapImage"/>
	/// </summary>
	/// <param name="bitmap"><see cref="Bitmap"/> to be converted</param>
	/// <returns><see cref="BitmapImage"/></returns>
	public static BitmapImage ToBitmapImage(this System.Drawing.Bitmap bitmap)
	{
		// The locked bytes are read below as Bgr24 with this stride, so they are locked as 24 bits
		// per pixel, blue first.
		var bitmapData = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
		// Buffer length is stride times height, e.g. a 100x50 bitmap with stride 300 gives 15000
		// bytes; output is fixed at 96 DPI.
		var bitmapSource = BitmapSource.Create(bitmapData.Width, bitmapData.Height, 96, 96, PixelFormats.Bgr24, null, bitmapData.Scan0,
			bitmapData.Stride * bitmapData.Height, bitmapData.Stride);

		// Unlock only after Create has read from Scan0.
		bitmap.UnlockBits(bitmapData);

		return ToBitmapImage(bitmapSource);
	}

	/// <summary>
	/// Converts <see cref="BitmapSource"/> to <see cref="BitmapImage"/>
	/// </summary>
	/// <param name="bitmapSource"><see cref="BitmapSource"/> to be converted</param>
	/// <returns><see cref="BitmapImage"/></returns>
	/// <remarks>Time intensive method, should never be executed using UI thread</remarks>
	private static BitmapImage ToBitmapImage(this BitmapSource bitmapSource)
	{
		// JPEG is lossy and stores no alpha channel.
		var encoder = new JpegBitmapEncoder();
		var stream = new MemoryStream();
		var result = new BitmapImage();

		encoder.Frames.Add(BitmapFrame.Create(bitmapSource));
		encoder.Save(stream);

		// Rewind after Save, or BitmapImage would start reading at the end of the stream.
		stream.Position = 0;

		result.BeginInit();
		result.StreamSource = stream;
		result.EndInit();

		return result;
	}
}
