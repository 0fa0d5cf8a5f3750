/*
 * Sizes the grid that hosts an image, using the image pixel size and DPI scale held in the shared
 * ImageStateInfo. Both methods convert the parent size to device pixels and subtract margins.
 * CalculateImageGrid also shrinks each side to the scaled image when the image fits. It then
 * converts back to WPF units and snaps each side to whole device pixels.
 */
using System;
using System.Windows;
using Common.Core.Models.Image;

namespace Common.Core.Models.Zoom
{
	public class ImagesGridCalculateModel
	{
		private ImageStateInfo _imageStateInfo;

		private const double _fitToScreenHorizontalMargin = 0;

		private const double _fitToScreenVerticalMargin = 40d;

		private const double _partImageHorizontalMargin = 0;

		private const double _partImageVerticalMargin = 0;

		public ImagesGridCalculateModel(ImageStateInfo imageStateInfo)
		{
			_imageStateInfo = imageStateInfo;
		}

		/// <summary>
		/// Only a 0x0 parent gives Size.Empty. For example, 800x600 at DpiScale 1.5 gives 1200 by
		/// 900 - 80 = 820. The height is clamped at 0, and the result stays in device pixels.
		/// </summary>
		public Size GetFitToScreenGridSize(Size parentGridSize)
		{
			if (parentGridSize.Width == 0 && parentGridSize.Height == 0)
			{
				return Size.Empty;
			}

			var gridWidth = (parentGridSize.Width) * _imageStateInfo.DpiScale - _fitToScreenHorizontalMargin;
			var gridHeight = Math.Max(0, (parentGridSize.Height) * _imageStateInfo.DpiScale - _fitToScreenVerticalMargin * 2);

			return new Size(gridWidth, gridHeight);
		}

		public Size CalculateImageGrid(Size parentGrid, double scale)
		{
			// If either side is 0, the result is 0x0.
			if (parentGrid.Width == 0 || parentGrid.Height == 0)
			{
				return new Size(0, 0);
			}

			var gridWidth = (parentGrid.Width) * _imageStateInfo.DpiScale - _partImageHorizontalMargin;
			var gridHeight = (parentGrid.Height) * _imageStateInfo.DpiScale - _partImageVerticalMargin;

			// Clamping happens when the scaled image fits the width, or fits the height less twice
			// the fit-to-screen vertical margin. For example, with a 1000x500 image, a 800x600
			// parent, DpiScale 1 and scale 0.5, the grid becomes 500x250.
			if (scale * _imageStateInfo.ImagePixelSize.Width <= (parentGrid.Width) * _imageStateInfo.DpiScale - _partImageHorizontalMargin || scale * _imageStateInfo.ImagePixelSize.Height <=  (parentGrid.Height) * _imageStateInfo.DpiScale - _fitToScreenVerticalMargin * 2)
			{
				if (scale * _imageStateInfo.ImagePixelSize.Width < gridWidth)
				{
					gridWidth = scale * _imageStateInfo.ImagePixelSize.Width;
				}

				if (scale * _imageStateInfo.ImagePixelSize.Height < gridHeight)
				{
					gridHeight = scale * _imageStateInfo.ImagePixelSize.Height;
				}
			}

			return new Size(RoundSide(gridWidth / _imageStateInfo.DpiScale), RoundSide(gridHeight / _imageStateInfo.DpiScale));
		}

		//to prevent Grid blur (may be caused by System.Windows.Controls.Image #438)
		private double RoundSide(double wpfPoints)
		{
			// Converts to device pixels, rounds, then converts back. For example, at DpiScale
			// 1.25, 100.3 points is 125.375 pixels, which rounds to 125 pixels and gives 100
			// points.
			double dpiScale = _imageStateInfo.DpiScale;
			double onePixel = 1 / dpiScale;
			wpfPoints = Math.Round(wpfPoints * dpiScale);
			wpfPoints *= onePixel;
			return wpfPoints;
		}
	}
}
