/*
 * Image control view model that combines compare visibility, zoom and control settings. It holds
 * the current, original and writable bitmaps, the image size, and the processing and mask flags.
 * Control settings can be loaded and reset.
 */
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.ImageView
{
	public interface IImageViewModel 
	{
		ICompareVisibilityViewModel CompareVisibilityViewModel { get; set; }
		IZoomImageViewModel ZoomImageViewModel { get; set; }
		IControlSettings ControlSettings { get; set; }
		ImageVary PartImageZoom { get; set; }
		BitmapSource WritableImage { get; set; }
		BitmapSource Image { get; set; }
		BitmapSource OriginalImage { get; set; }	
		double ImageHeight { get; set; }
		double ImageWidth { get; set; }
		bool IsImageProcessingNow { get; set; }
		bool IsFillEmptyMask { get; set; }
		bool IsMaskVisible { get; set; }
		void LoadControlSettings(IControlSettings controlSettings);
		void ResetControlSettings();
	}
}
