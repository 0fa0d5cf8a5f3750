/*
 * Passes a changed preview image to the subscribers of the PreviewChangedAsync event. Look preview
 * mode changes are handed to the navigation manager.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces.Managers;
using Common.PresetsList.Models.Interfaces;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Common.PresetsList.Models
{
	public class SinglePreviewNotifier : ISinglePreviewNotifier
	{
		private readonly INavigationManager _navigationManager;

		public event Func<IImage, CancellationToken, Task> PreviewChangedAsync;

		public SinglePreviewNotifier(INavigationManager navigationManager)
		{
			_navigationManager = navigationManager;
		}

		/// <summary>
		/// Does nothing for a null image or when there are no subscribers. With several
		/// subscribers, every handler runs, but only the task returned by the last one is awaited.
		/// </summary>
		public async Task NotifyPreviewChangedAsync(IImage image, CancellationToken token)
		{
			if (image != null && PreviewChangedAsync != null)
			{
				await PreviewChangedAsync(image, token).FreeContext();
			}
		}
		
		/// <summary>
		/// Both mode switches return the navigation manager's task without change, so callers await
		/// its work directly.
		/// </summary>
		public Task ExitLookPreviewModeAsync() => _navigationManager.ExitLookPreviewModeAsync();
		public Task EnterLookPreviewModeAsync() => _navigationManager.EnterLookPreviewModeAsync();
	}
}
