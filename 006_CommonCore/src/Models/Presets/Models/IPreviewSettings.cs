/*
 * Yields render settings for an image storage, plus a hash string.
 */
using Common.Core.Interfaces;
using Common.Core.Processing;

namespace Common.Core.Models.Presets.Models
{
	public interface IPreviewSettings
	{
		RenderSetting GetRenderSettings(IImageStorage imageStorage);
		string GetHash();
	}
}
