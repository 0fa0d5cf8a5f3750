/*
 * Contract for announcing a changed single preview image to async subscribers, and for entering
 * and leaving look preview mode.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Images;

namespace Common.PresetsList.Models.Interfaces
{
	public interface ISinglePreviewNotifier
	{
		event Func<IImage, CancellationToken, Task> PreviewChangedAsync;
		Task NotifyPreviewChangedAsync(IImage image, CancellationToken token);
		Task ExitLookPreviewModeAsync();
		Task EnterLookPreviewModeAsync();
	}
}
