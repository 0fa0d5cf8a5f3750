/*
 * Builds render settings for brush work, either zoomed or fit to screen, and names the inpainting
 * method.
 */
using Common.Core.Processing;
using MiplWrapper;

namespace Common.Core.Interfaces
{
	public interface IEraseSettings
	{
		RenderSetting CreateRenderSettingForBrushZoom(IImageState imageState, bool isRenderPartImage = true);
		RenderSetting CreateRenderSettingForBrushFitToScreen(IImageState imageState);
		ImageInpaintMethodEnum ImageInpaintMethod { get; }
	}
}
