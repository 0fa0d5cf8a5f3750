/*
 * Gives the preview size for presets as a System.Drawing Size.
 */
using System.Drawing;

namespace Common.Core.Models.Presets.Models
{
	public interface IPreviewPresetSizeModel
	{
		Size GetPreviewSize();
	}
}
