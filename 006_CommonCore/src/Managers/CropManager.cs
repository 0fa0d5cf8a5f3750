/*
 * Runs crop-related work on an image document through its processing manager and image storage.
 * CropImage stores the crop on the image storage and builds fit-to-screen and zoom render settings
 * before it queues the crop on all main processings. It then raises the crop event and returns a
 * task that finishes when both renders have finished. The auto-horizon and auto-crop queries run
 * as operations on the main queue. An uncropped preview is made on a temporary copy of the
 * processing, which is unregistered and disposed once it has rendered.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Operations;
using Common.Core.Operations.Crop;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.CropEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;

namespace Common.Core.Managers
{
	/// <summary>
	/// Управляет задачами кадрирования изображения
	/// </summary>
	public class CropManager
	{
		private readonly IProcessingSettings _processingSettings;
		private readonly CropSettingsHelper _cropSettingsHelper;

		/// <summary>
		/// Возвращает экземпляр <see cref="CropManager"/>
		/// </summary>
		/// <param name="processingSettings">Настройки обработки</param>
		public CropManager(IProcessingSettings processingSettings)
		{
			// A null processing settings argument fails here rather than later, when an uncropped
			// preview is rendered.
			_processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
			_cropSettingsHelper = new CropSettingsHelper();
		}

		/// <summary>
		/// Асинхронно кадрирует изображение
		/// </summary>
		/// <param name="document">Документ, над которым совершается кадрирование</param>
		/// <param name="cropAdjustment">Кадрирование которое будет применено</param>
		/// <param name="cancellationToken">Токен для отмены операции</param>
		public Task CropImage(IImageDocument document, ICropAdjustment cropAdjustment, CancellationToken cancellationToken)
		{
			document.ImageStorage.CropAdjustment = cropAdjustment;
			// A null crop removes cropping, so the image size is set back to the original size
			// from ImageInfo.
			if (cropAdjustment == null)
			{
				document.ImageStorage.SetImageSize(document.ImageStorage.ImageInfo.ImageSize);
			}

			document.ImageStorage.UpdateImageSize(null);

			// Both render settings are built from the storage after the size updates above, and
			// before the crop operation is queued.
			var fitToScreenSetting = _cropSettingsHelper.CreateRenderSettingForFitToScreen(ProcessingRenderEnum.Crop, document.ImageStorage, cropAdjustment);
			var zoomSetting = _cropSettingsHelper.CreateRenderSettingForZoom(document.ImageStorage.ImageState);

			document.ProcessingManager.EnqueueOperationAllMain(new CropOperation(cropAdjustment));

			EventContainer.EventInstance.EventAggregator.GetEvent<CropExecuteEvent>().Publish();

			return AddRenderLayerOperationWait(document.ProcessingManager, fitToScreenSetting, zoomSetting, cancellationToken);
		}
		
		/// <summary>
		/// Получение значения градуса наклона автовыравнивания
		/// </summary>
		public Task<float> GetAutoHorizonAngleAsync(IImageDocument document)
		{
			return document.ProcessingManager.EnqueueOperationMainAsync(new GetAutoHorizonAngleOperation());
		}

		/// <summary>
		/// Получение значения автоумного кадрирования
		/// </summary>
		public async Task<Rectangle> GetAutoCropRectAsync(IImageDocument document, float aspectX, float aspectY)
		{
			var originalSize = document.ImageStorage.ImageInfo.ImageSize;

			var rect = await document.ProcessingManager.EnqueueOperationMainAsync(new GetAutoCropRectOperation(aspectX, aspectY));

			// The result is scaled by the original image size, so its fields are read as
			// fractions; e.g. width 4000, height 3000 and rect (0.1, 0.2, 0.5, 0.5) give (400,
			// 600, 2000, 1500), and the int casts drop any fractional pixels.
			return new Rectangle((int)(rect.X * originalSize.Width), (int)(rect.Y * originalSize.Height), (int)(rect.Width * originalSize.Width), (int)(rect.Height * originalSize.Height));
		}

		/// <summary>
		/// Получение imagevary изображения без учёта кадрирования
		/// </summary>
		/// <param name="document">Документ, над которым совершается кадрирование</param>
		public Task<ImageVary> GetImageWithoutCropAsync(IImageDocument document)
		{
			return RenderImageWithoutCropAsync(document.ProcessingManager, document.ImageStorage, _cropSettingsHelper, _processingSettings);
		}

		/// <summary>
		/// Создает копию обработки без кадрирования изображения и отображет
		/// </summary>
		/// <param name="processingManager">Менеджер обработок</param>
		/// <param name="imageStorage">Хранилище состояний изображения</param>
		/// <param name="settingsHelper">Хелпер для создания настроек отрисовки</param>
		/// <param name="settings">Настройки обработки (нужны для создания обработки)</param>
		/// <returns>ImageVary изображения</returns>
		private static Task<ImageVary> RenderImageWithoutCropAsync(IProcessingManager processingManager,
			IImageStorage imageStorage, CropSettingsHelper settingsHelper, IProcessingSettings settings)
		{
			// The pause operation runs on the main queue, so the copy is made from the main
			// processing while that queue waits.
			var operation = new PauseOperation<ImageVary>(processing =>
			{
				// The copy is disposed when the lambda returns, after it has been unregistered
				// below.
				using var renderProcessing = processingManager.CreateCopyProcessing(processing, ProcessingTypeEnum.CropCustomRender, settings);
				var fitToScreenSetting = settingsHelper.CreateRenderSettingForFitToScreenWithoutCrop(imageStorage);
				// .Result blocks inside the paused operation until this render finishes; only the
				// image is kept from the render result.
				var imageWithoutCrop = processingManager.AddRenderOperationCopyProcessingAsync(renderProcessing, fitToScreenSetting).Result.ImageCurrent;
				processingManager.UnregisterProcessing(renderProcessing);
				return imageWithoutCrop;
			});

			return processingManager.EnqueueOperationMainAsync(operation);
		}

		private Task AddRenderLayerOperationWait(IProcessingManager processingManager, RenderSetting fitToScreenSetting, RenderSetting zoomSetting, CancellationToken cancellationToken)
		{
			// Both renders start as soon as the array is built; WhenAll finishes once both of them
			// have.
			var task = Task.WhenAll(new[]
			{
				processingManager.AddRenderOperationFitToScreenAsync(fitToScreenSetting),
				processingManager.AddRenderOperationZoomAsync(zoomSetting, true)
			});
			task.ConfigureAwait(false);
			return task;
		}
	}
}
