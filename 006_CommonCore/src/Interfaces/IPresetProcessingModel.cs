/*
 * Builds a preview bitmap of a filter preset on a document; the result wraps a task yielding the
 * bitmap, and the token allows cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;
using Common.Core.Models.Presets.Models;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IPresetProcessingModel {
		IResult<Task<BitmapSource>> GetPreviewImage(IImageDocument document, ICommonLayersManager layersManager, IFiltersGroupDTO preset, IPreviewSettings previewSettings, CancellationToken token);
	}

}
