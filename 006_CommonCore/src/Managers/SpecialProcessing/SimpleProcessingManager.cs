/*
 * Implements the processing-manager contract with one main processing queue. Every supported
 * enqueue call, plain or waitable, forwards to that one IProcessing, while the zoom, low,
 * fit-to-screen, clone-and-stamp and erase paths throw NotSupportedException. The main processing
 * is either injected or built from the application's processing settings, and in both cases its
 * ProcessingStopped callback points at this manager. Stopping is one-way: StopProcessings, also
 * reached through Dispose, stops and disposes the main processing once, and the stop callback
 * raises AllProcessingsStopped. The clone helpers create or fetch separate processors that this
 * manager does not keep.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using Common.Core.Containers;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;

namespace Common.Core.Managers.SpecialProcessing
{
	public class SimpleProcessingManager : IProcessingManager
	{
		/// <summary>
		/// The single processing behind every supported queue, fixed at construction.
		/// </summary>
		private readonly IProcessing _processingMain;
		/// <summary>
		/// Becomes true on the first StopProcessings call so later calls, including Dispose, return
		/// at once; nothing resets it.
		/// </summary>
		private bool _isStopped;

		public event Action<IRenderSetting> RenderStarted;
		public event Action<IRenderResult> RenderFinished;
		public event Action AllProcessingsStopped;
		public event Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed;
		public event Action ImageLoadStateChanged;

		public void Dispose()
		{
			// Disposing is just stopping, so disposing after an explicit stop does nothing because
			// of the _isStopped guard.
			StopProcessings();
		}

		public SimpleProcessingManager(IProcessing processing)
		{
			// OrThrowIfNull rejects a null processing up front. The callback is then assigned,
			// which replaces any handler the processing already had, so this manager learns when
			// it stops.
			_processingMain = processing.OrThrowIfNull(nameof(processing));
			_processingMain.ProcessingStopped = OnProcessingStopped;
		}

		public SimpleProcessingManager()
		{
			// Builds a MAIN-type processing from the application-wide processing settings, read
			// from AppStorages at construction time.
			var settings = AppStorages.AppSettings.ProcessingSettings;
			_processingMain = new Processing.Processing(ProcessingTypeEnum.MAIN, settings);
			_processingMain.ProcessingStopped = OnProcessingStopped;
		}

		/// <summary>
		/// There is only one main processing, so the "all main" variants do the same as the
		/// single-queue ones.
		/// </summary>
		public void EnqueueOperationAllMain(ProcessingOperation operation)
		{
			EnqueueOperationMain(operation);
		}

		public void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations)
		{
			_processingMain.EnqueueOperations(operations);
		}

		public void EnqueueOperationMain(ProcessingOperation operation)
		{
			_processingMain.EnqueueOperation(operation);
		}

		public Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting)
		{
			// Fit-to-screen rendering is not done here. The call returns an already completed task
			// whose result is null, so callers get a null render result.
			return Task.FromResult<IRenderResult>(null);
		}

		public void StopProcessings()
		{
			if (_isStopped)
			{
				return;
			}

			// Set before the stop call, so any call back into StopProcessings while it runs sees
			// the flag and returns.
			_isStopped = true;
			_processingMain.StopProcessing();
			_processingMain?.Dispose();

		}

		public void EnqueueMainOperation(ProcessingOperation operation)
		{
			_processingMain.EnqueueOperation(operation);
		}

		#region NotSupported asynchronous methods

		/// <summary>
		/// The methods in this region have no counterpart in a single-queue manager and throw
		/// NotSupportedException, so only main-queue calls are usable.
		/// </summary>
		public void EnqueueOperationFitToScreen(ProcessingOperation operation)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationZoomAsync(ProcessingOperation operation)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationLow(ProcessingOperation operation)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationCloneAndStamp(ProcessingOperation operation)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations)
		{
			throw new NotSupportedException();
		}

		public void StartAddRenderOperations()
		{
			throw new NotSupportedException();
		}

		public void StopAddRenderOperations()
		{
			throw new NotSupportedException();
		}

		public Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting)
		{
			throw new NotSupportedException();
		}

		public Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false)
		{
			throw new NotSupportedException();
		}

		public Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting)
		{
			throw new NotSupportedException();
		}

		public Task<IRenderResult> AddRenderOperationCopyProcessingAsync(
			IProcessing processing,
			RenderSetting renderSetting)
		{
			throw new NotSupportedException();
		}

		public void IsRenderZoom(bool isRenderZoom)
		{
			throw new NotSupportedException();
		}

		public void SetRenderMaskZoom(uint idLayout, bool isRenderMask)
		{
			throw new NotSupportedException();
		}

		public void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing)
		{
			throw new NotSupportedException();
		}

		public void ExitCloneAndStampMode()
		{
			throw new NotSupportedException();
		}

		#endregion NotSupported asynchronous methods

		public void SetImageProcessorUpdateCallback(Action action)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Registration does nothing, because this manager keeps no processings besides the main
		/// one.
		/// </summary>
		public void RegisterProcessing(IProcessing processing)
		{

		}

		public void UnregisterProcessing(IProcessing processing)
		{

		}

		public IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings)
		{
			// No copy is made and the arguments are ignored. The shared main processing is
			// returned, so whatever the caller does to it, including disposing, acts on this
			// manager's own queue.
			return _processingMain;
		}

		public void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Runs as the main processing's ProcessingStopped callback. It disposes the processing it
		/// is given and, since there is only one, reports that all processings have stopped.
		/// </summary>
		private void OnProcessingStopped(IProcessing processing)
		{
			processing.Dispose();
			AllProcessingsStopped?.Invoke();
		}

		public void ClearRender()
		{
			throw new NotSupportedException();
		}

		public void ExitEraseMode()
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationErase(ProcessingOperation operation)
		{
			throw new NotSupportedException();
		}

		public void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations)
		{
			throw new NotSupportedException();
		}

		public Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting)
		{
			throw new NotSupportedException();
		}

		public void SetRenderMaskErase(uint idLayout, bool isRenderMask)
		{
			throw new NotSupportedException();
		}

		public void EnterEraseMode(IProcessing eraseProcessing)
		{
			throw new NotSupportedException();
		}

        public Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotSupportedException();
        }

        public Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotSupportedException();
        }

        public Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotSupportedException();
        }

        public Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotSupportedException();
        }

        public Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            throw new NotSupportedException();
        }

        public Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation)
        {
	        // The operation's own task is read before the operation is handed to the queue and is
	        // returned unchanged, so the caller awaits the result that operation produces.
	        var res = operation.Task;
	        _processingMain.EnqueueOperationAsync(operation);
	        return res;
        }

		public IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings)
		{
			// Both arguments are checked before any copy is made.
			processing.VerifyNotNull(nameof(processing));
			settings.VerifyNotNull(nameof(settings));

			// The copied image processor backs a new CLONE_AND_STAMP processing. It is not wired
			// to OnProcessingStopped or kept by this manager, so the caller owns it and must
			// dispose it.
			var miplProcessorCopy = processing.CopyMiplImageProcessor();

			var newProcessing = new Processing.Processing(miplProcessorCopy, ProcessingTypeEnum.CLONE_AND_STAMP, settings);
			return newProcessing;
		}

		public MiplWrapper.CopyProcessorData CloneProcessingForLookProcessor(IProcessingExtended processing, Size looksPreviewsFitSize, IProcessingSettings settings)
		{
			processing.VerifyNotNull(nameof(processing));
			settings.VerifyNotNull(nameof(settings));

			// The looks-preview processor data comes straight from the source processing, sized to
			// the given preview fit size.
			return processing.GetLooksProcessor(looksPreviewsFitSize);
		}
	}
}
