using System;
using Common.Core.Tasks.OperationItems;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Hands out tasks to run; registered with the task manager.
	/// </summary>
	public interface ITaskProvider : IItemsProvider<Action>
	{
	}
}
