using System;

namespace Common.Core.Tasks.OperationItems
{
	/// <summary>
	/// A queued unit of work; items with a higher Priority are started before lower ones.
	/// </summary>
	public interface IOperationItem
	{
		// Приоритет задачи, чем выше, тем раньше стартует исполнение.
		int Priority { get; }

		string Id { get; }

		/// <summary>
		/// Исполнение операции.
		/// </summary>
		void Execute();

		/// <summary>
		/// Reports the outcome when the item is canceled or its execution throws.
		/// </summary>
		void RaiseOperationCanceled();
		void RaiseOperationFailed(Exception exception);
	}
}
