/*
 * Declares a disposable processing pipeline identified by a Guid and a ProcessingTypeEnum.
 * Operations are queued one at a time, in batches, or as awaitable operations yielding a T. Render
 * start and finish, pipeline stop and operation failure are reported through settable Action
 * properties, so assigning one replaces the handler set before.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.Operations;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.Interfaces {
	public interface IProcessing : IDisposable {
		ProcessingTypeEnum ProcessingType { get; }
		Guid Guid { get; }
		bool IsProcessingStopped { get; }
		void EnqueueOperation(ProcessingOperation operation);
		Task<T> EnqueueOperationAsync<T>(ProcessingOperationWaitable<T> operation);
		void EnqueueOperations(IEnumerable<ProcessingOperation> operations);
		/// <summary>
		/// Reports the rectangle that needs updating.
		/// </summary>
		Rectangle GetUpdateRect();
		void SetRenderMask(uint idLayout, bool isRenderMask);
		IMiplImage GetLayerMiplImage(uint id);
		Action<IRenderSetting> RenderStarted { get; set; }
		Action<IRenderResult> RenderFinished { get; set; }
		Action<IProcessing> ProcessingStopped { get; set; }
		Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed { get; set; }
		void SetMiplImageProcessorUpdateCallback(Action action);
		void StopProcessing();
	}
}
