/*
 * Sets up a clone-and-stamp session on a copy of the main image processing and forwards brush
 * commands to it. CreateMiplCloneAndStampControllerAsync must run first: it queues a pause on the
 * main processing, copies its image processor into a ProcessingCloneAndStamp and switches the
 * processing manager into clone-and-stamp mode. Only after that does it create the controller for
 * a layer and render. Brush, point and mode calls queue operations on the zoom queue without
 * waiting. Stroke, preview and cancel calls queue their operation and then add a clone-and-stamp
 * render, returning that render's result.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Operations;
using Common.Core.Operations.CloneAndStamp;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using MiplWrapper;

namespace Common.Core.Managers
{
	public class CloneAndStampManager
	{
		private readonly Prism.Events.IEventAggregator _eventAggregator;
		private IProcessingManager _processingManager;
		private IImageStorage _imageStorage;
		private CloneAndStampSettingsHelper _cloneAndStampSettingsHelper;
		private ManualResetEventSlim _copyProcessingEvent;

		/// <summary>
		/// Render type passed to every render setting built in
		/// EnqueueCloneAndStampOperationRenderAsync; the initial render in
		/// CreateMiplCloneAndStampControllerAsync uses the helper's overload without it.
		/// </summary>
		private ProcessingRenderEnum _processingRenderType = ProcessingRenderEnum.CloneAndStamp;
		/// <summary>
		/// Layer given to the last CreateMiplCloneAndStampControllerAsync call; it is set only
		/// after the processing copy has been made.
		/// </summary>
		public uint IDLayer { get; private set; }

		public CloneAndStampManager(IProcessingManager processingManager, IImageStorage imageStorage)
		{
			_eventAggregator = EventContainer.EventInstance.EventAggregator;
			_processingManager = processingManager;
			_imageStorage = imageStorage;
			Init();
		}

		public async Task<IRenderResult> CreateMiplCloneAndStampControllerAsync(uint idLayer)
		{
			// The copied processing must exist before the controller operation is queued, so this
			// await comes first.
			await CreateProcessing();
			IDLayer = idLayer;

			await EnqueueAsync(new CreateCloneAndStampControllerOperation(idLayer));

			// The render setting is taken from the image state at this moment, after the
			// controller operation has completed.
			var renderSetting = _cloneAndStampSettingsHelper .CreateRenderSetting(_imageStorage.ImageState);
			return await _processingManager . AddRenderOperationCloneAndStampAsync(renderSetting);
		}

		public void SetBrushSetting(BrushSettingWrapper brushSetting)
		{
			// The returned task is dropped, so the caller returns before the setting is applied.
			EnqueueAsync(new SetCloneAndStampBrushSettingOperation(brushSetting));
		}

		public void SetBrushMode(BrushModeEnum brushMode)
		{
			EnqueueAsync(new SetCloneAndStampBrushModeOperation(brushMode));
		}

		public void SetClonePoint(Point point)
		{
			EnqueueAsync(new SetClonePointOperation(point));
		}

		public void SetStampPoint(Point point)
		{
			EnqueueAsync(new SetStampPointOperation(point));
		}

		public void StartBrush()
		{
			EnqueueAsync(new StartCloneAndStampBrushOperation());
		}
		
		public void FinishBrush(Action<BitmapSource> action)
		{
			EnqueueAsync(new FinishCloneAndStampBrushOperation ());
		}

		public Task<IRenderResult> CancelBrushAsync()
		{
			// Cancel, stroke, preview and cancel-preview all go through the render path, so each
			// one ends with a fresh clone-and-stamp render.
			return EnqueueRenderAsync(new CancelCloneAndStampBrushOperation());
		}

		public Task<IRenderResult> StrokeAsync(Point point)
		{
			return EnqueueRenderAsync(new StrokeCloneAndStampOperation(point));
		}

		public Task<IRenderResult> PreviewAsync(Point point)
		{
			return EnqueueRenderAsync(new PreviewCloneAndStampOperation(point));
		}

		public Task<IRenderResult> CancelPreviewAsync()
		{
			return EnqueueRenderAsync(new CancelPreviewCloneAndStampOperation());
		}

		private void Init()
		{
			_cloneAndStampSettingsHelper = new CloneAndStampSettingsHelper();
		}

		private Task<IRenderResult> EnqueueRenderAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			return RaiseCloneAndStampOperationRequestedRenderAsync(operation);
		}

		private Task<T> EnqueueAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			return RaiseCloneAndStampOperationRequestedAsync(operation);
		}

		/// <summary>
		/// Вызывает событие отправки операции на выполнение
		/// </summary>
		/// <param name="operation"> Операция, которая выполнится над главной обработкой</param>
		public Task<T> EnqueueCloneAndStampOperationAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			// Operations go to the zoom queue, not the main one; only CreateProcessing uses the
			// main queue.
			return _processingManager.EnqueueOperationZoomAsync(operation);
		}

		/// <summary>
		/// Вызывает событие отправки операции на выполнение
		/// </summary>
		/// <param name="operation"> Операция, которая выполнится над главной обработкой</param>
		public Task<IRenderResult> EnqueueCloneAndStampOperationRenderAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			// The setting is built before the operation is queued, so it reflects the image state
			// at call time, not after the operation runs.
			var renderSetting = _cloneAndStampSettingsHelper.CreateRenderSetting(_imageStorage.ImageState, _processingRenderType);
			// The render is added in a continuation that starts once the queued operation's task
			// ends, and .Result blocks that continuation until the render finishes.
			return _processingManager.EnqueueOperationZoomAsync(operation).ContinueWith(t => _processingManager.AddRenderOperationCloneAndStampAsync(renderSetting).Result);
		}

		/// <summary>
		/// Вызывает событие отправки операции на выполнение
		/// </summary>
		/// <param name="operation"> Операция, которая выполнится над главной обработкой</param>
		private Task<T> RaiseCloneAndStampOperationRequestedAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			return EnqueueCloneAndStampOperationAsync(operation);
		}

		/// <summary>
		/// Вызывает событие отправки операции на выполнение
		/// </summary>
		/// <param name="operation"> Операция, которая выполнится над главной обработкой</param>
		private Task<IRenderResult> RaiseCloneAndStampOperationRequestedRenderAsync<T>(ProcessingOperationWaitable<T> operation)
		{
			return EnqueueCloneAndStampOperationRenderAsync(operation);
		}

		private Task<bool> CreateProcessing()
		{
			_copyProcessingEvent = new ManualResetEventSlim();
			// PauseOperation runs CopyProcessing against the main processing, so the processor is
			// copied while the main queue waits.
			var operation = new PauseOperation<bool>(CopyProcessing );
		   
			return _processingManager.EnqueueOperationMainAsync(operation);
		}

		private bool CopyProcessing(IProcessingExtended processingMain)
		{
			// The clone-and-stamp processing works on a copy of the main image processor, not on
			// the main processor itself.
			var processing = new ProcessingCloneAndStamp (processingMain.CopyMiplImageProcessor());
			_processingManager.EnterCloneAndStampMode(processing);
			return true;
		}
	}
}
