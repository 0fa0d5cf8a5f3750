/*
 * Coordinates several IProcessing pipelines on top of the events from IProcessingManagerBase. Work
 * is routed to queues named main, all main, fit-to-screen, zoom, low, clone and stamp, and erase.
 * Most have an awaitable variant and some have a batch variant. Render requests return
 * IRenderResult tasks per queue. Clone-and-stamp and erase modes start by handing in their own
 * IProcessing and end with the matching Exit call. Pipelines can be registered, unregistered,
 * copied, or cloned for another processor or for looks previews.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.Models.Image;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Loggers;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IProcessingManager : IDisposable, IProcessingManagerBase {
		void EnqueueOperationAllMain(ProcessingOperation operation);
		void EnqueueOperationFitToScreen(ProcessingOperation operation);
		Task<T> EnqueueOperationFitToScreenAsync<T>(ProcessingOperationWaitable<T> operation);
		/// <summary>
		/// This void overload shares the Async name with the awaitable one; it takes a plain
		/// ProcessingOperation and returns nothing, so the argument type picks the overload.
		/// </summary>
		void EnqueueOperationZoomAsync(ProcessingOperation operation);
		Task<T> EnqueueOperationZoomAsync<T>(ProcessingOperationWaitable<T> operation);
		void EnqueueOperationLow(ProcessingOperation operation);
		Task<T> EnqueueOperationLowAsync<T>(ProcessingOperationWaitable<T> operation);
		void EnqueueOperationCloneAndStamp(ProcessingOperation operation);
		Task<T> EnqueueOperationCloneAndStampAsync<T>(ProcessingOperationWaitable<T> operation);

		void EnqueueOperationsAllMain(IEnumerable<ProcessingOperation> operations);
		void EnqueueOperationsZoom(IEnumerable<ProcessingOperation> operations);
		void EnqueueOperationsLow(IEnumerable<ProcessingOperation> operations);
		void EnqueueOperationsCloneAndStamp(IEnumerable<ProcessingOperation> operations);
		void EnqueueOperationErase(ProcessingOperation operation);
		Task<T> EnqueueOperationEraseAsync<T>(ProcessingOperationWaitable<T> operation);
		void EnqueueOperationsErase(IEnumerable<ProcessingOperation> operations);
		void EnqueueOperationMain(ProcessingOperation operation);
		Task<T> EnqueueOperationMainAsync<T>(ProcessingOperationWaitable<T> operation);

		void StartAddRenderOperations();
		void StopAddRenderOperations();
		Task<IRenderResult> AddRenderOperationLowAsync(RenderSetting renderSetting);
		/// <summary>
		/// Only the zoom render request takes isForceRender, which defaults to false.
		/// </summary>
		Task<IRenderResult> AddRenderOperationZoomAsync(RenderSetting renderSetting, bool isForceRender = false);
		Task<IRenderResult> AddRenderOperationFitToScreenAsync(RenderSetting renderSetting);
		Task<IRenderResult> AddRenderOperationCloneAndStampAsync(RenderSetting renderSetting);
		Task<IRenderResult> AddRenderOperationEraseAsync(RenderSetting renderSetting);
		/// <summary>
		/// Renders on a pipeline passed in, which CreateCopyProcessing can supply.
		/// </summary>
		Task<IRenderResult> AddRenderOperationCopyProcessingAsync(IProcessing processing, RenderSetting renderSetting);
		void IsRenderZoom(bool isRenderZoom);
		void SetRenderMaskZoom(uint idLayout, bool isRenderMask);
		void SetRenderMaskErase(uint idLayout, bool isRenderMask);
		/// <summary>
		/// Entering a mode hands over the pipeline to use; the matching Exit call takes no
		/// argument.
		/// </summary>
		void EnterCloneAndStampMode(IProcessing cloneAndStampProcessing);
		void ExitCloneAndStampMode();
		void EnterEraseMode(IProcessing eraseProcessing);
		void ExitEraseMode();
		void StopProcessings();

		void RegisterProcessing(IProcessing processing);
		void UnregisterProcessing(IProcessing processing);
		IProcessing CreateCopyProcessing(IProcessingExtended processing, ProcessingTypeEnum type, IProcessingSettings settings);
		/// <summary>
		/// Unlike the base RenderFinished event, this subscription is tied to one
		/// ProcessingTypeEnum.
		/// </summary>
		void SubscribeOnRenderFinished(Action<IRenderResult> renderFinished, ProcessingTypeEnum processingType);
		IProcessing CloneProcessingForAnotherProcessor(IProcessingExtended processing, IProcessingSettings settings);
		MiplWrapper.CopyProcessorData CloneProcessingForLookProcessor(IProcessingExtended processing, System.Drawing.Size looksPreviewsFitSize, IProcessingSettings settings);
	}
}
