/*
 * Image part model: load, unload, grid resize, start and stop of image changes, and state info
 * updates.
 */
using System.Windows;
using Common.Core.Models.Image;
using MiplWrapper;

namespace Common.Core.Interfaces.ImageView
{
	public interface IPartImageModel
	{
		void GridSizeChanged(Size size);
		void ImageStartChange();
		void ImageStopChange();
		void LoadModel();
		void OnImageStateInfoChanged(ImageStateInfo imageStateInfo);
		void UnloadModel();
	}
}
