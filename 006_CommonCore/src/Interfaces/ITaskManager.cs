using System;
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
	/// <summary>
	/// Queues work for background execution by priority and sub-priority; every overload defaults
	/// to priority Lowest3 and sub-priority RandomMiddle.
	/// </summary>
	public interface ITaskManager : IRestartable
	{
		void Schedule(Action action,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		/// <summary>
		/// The id names the operation, so ChangeOperationSubPriority can later find it by that key.
		/// </summary>
		void Schedule(string id, Action action,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		//возвращает tcs.Task в котором, после того как искомая задача будет выполнена сделается Resolve(TResult)
		Task<T> ScheduleAsync<T>(Func<T> func,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		//возвращает tcs.Task в котором, после того как искомая задача будет выполнена сделается Resolve()
		Task ScheduleAsync(Action action,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		//возвращает tcs.Task в котором, после того как искомая задача будет выполнена сделается Resolve(TResult)
		Task<T> ScheduleAsync<T>(string id, Func<T> func,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		//возвращает tcs.Task в котором, после того как искомая задача будет выполнена сделается Resolve()
		Task ScheduleAsync(string id, Action action,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3,
			Infrastructure.Enums.SubPriorityEnum subPriority = Infrastructure.Enums.SubPriorityEnum.RandomMiddle);
		/// <summary>
		/// Drops the pending work queued at the given priority level only; other levels keep their
		/// queues.
		/// </summary>
		void ClearQueue(Infrastructure.Enums.PriorityEnum priority);
		/// <summary>
		/// Attaches a provider to be served by threadsCount threads at the given thread priority,
		/// pulling work at the given queue priority.
		/// </summary>
		void RegisterTaskProvider(ITaskProvider taskProvider, int threadsCount,
			System.Threading.ThreadPriority threadPriority = System.Threading.ThreadPriority.Normal,
			Infrastructure.Enums.PriorityEnum priority = Infrastructure.Enums.PriorityEnum.Lowest3);
		/// <summary>
		/// Изменяет приоритет операции в компоненте ThreadPool.
		/// Выше subPriority значит выше приоритет мипла.
		/// Фонвые задачи не могут быть изменены.
		/// </summary>
		bool ChangeOperationSubPriority(string operationKey, Infrastructure.Enums.SubPriorityEnum newSubPriority);
	}
}
