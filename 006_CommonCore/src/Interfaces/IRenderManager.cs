/*
 * Drives rendering of an image. SetupRender supplies the image storage, the processing manager,
 * the flip-rotate service and a cancellation token. Four variants render: original and current,
 * each at normal and zoom scale, and each RenderImage call returns a nullable long. Results go out
 * two ways. Settable Func callbacks take the image and a long and return a nullable long. Events
 * carry each image, the histogram, position, scale, zoom mode, compare visibility, grid size and
 * state info.
 */
using System;
using System.Threading;
using System.Windows;
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Core.Managers;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IRenderManager : IDisposable {

		IImageStorage ImageStorage { get; }
		IImageState ImageState { get; }
		MoveManager MoveManager { get; }
		IFlipRotateImageService FlipRotateImageService { get; }
		void SetupRender(IImageStorage imageStorage, IProcessingManager processingManager, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken);
		CancellationToken GetCancellationToken();
		ImageVary GetImageOriginal();
		ImageVary GetImageCurrent();
		ImageVary GetImageOriginalZoom();
		ImageVary GetImageCurrentZoom();
		IHistogramGenerator GetHistogramGenerator();
		void ClearRender();
		/// <summary>
		/// Shows a look preview, or the photo itself when the args carry no image.
		/// </summary>
		void SetPresetPreview(Common.Infrastructure.Events.EventArgs.RenderPreviewPresetArgs args);
		/// <summary>
		/// Each RenderImage call returns long?, the same type the Changed callbacks below return.
		/// </summary>
		long? RenderImageOriginal();
		long? RenderImageCurrent();
		long? RenderImageCurrentZoom();
		long? RenderImageOriginalZoom();
		void GenerateHistogram(IPreviewImage previewImage);
		void SetImageOrientation(FlipRotateInfo flipRotateInfo);
		void UpdateImageStateInfo();


		#region Callbacks для построения рендера
		/// <summary>
		/// Each callback is a settable Func, so assigning replaces the earlier one. Two of the six,
		/// part zoom and mask zoom, have no matching RenderImage call.
		/// </summary>
		Func<ImageVary, long, long?> RenderImageOriginalChanged { get; set; }
		Func<ImageVary, long, long?> RenderImageCurrentChanged { get; set; }
		Func<ImageVary, long, long?> RenderImageOriginalZoomChanged { get; set; }
		Func<ImageVary, long, long?> RenderImageCurrentZoomChanged { get; set; }
		Func<ImageVary, long, long?> RenderImageCurrentPartZoomChanged { get; set; }
		Func<ImageVary, long, long?> RenderMaskZoomChanged { get; set; }

		#endregion

		#region Events

		/// <summary>
		/// These events match the six callbacks but carry only the image.
		/// </summary>
		event Action<ImageVary> ImageOriginalChanged;
		event Action<ImageVary> ImageCurrentChanged;
		event Action<ImageVary> ImageOriginalZoomChanged;
		event Action<ImageVary> ImageCurrentZoomChanged;
		event Action<ImageVary> ImageCurrentPartZoomChanged;
		event Action<ImageVary> MaskZoomChanged;

		event Action<IHistogramGenerator> HistogramChanged;
		event Action<Point> PositionChanged;
		event Action<double> ScaleChanged;
		event Action<double> FitToScreenScaleChanged;
		event Action<ZoomModeEnum> ZoomModeChanged;
		event Action<bool> IsCompareVisibleChanged;
		event Action<Size> ImagesGridSizeChanged;
		event Action<ImageStateInfo> ImageStateInfoChanged;

		event Action ImageUpdating;
		event Action ImageUpdated;

		#endregion
	}
}
