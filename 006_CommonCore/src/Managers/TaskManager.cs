/*
 * Runs scheduled actions and functions on a set of worker threads fed from one shared priority
 * pool. Scheduling wraps the delegate in an operation item tagged with its priority and enqueues
 * it in the pool with its sub-priority. Each worker thread built from the settings pulls from the
 * pool for one priority tier. Init, Stop and Restart build or tear down the threads and the pool
 * under one lock, and Restart reuses the settings last given to Init. Threads added through
 * RegisterTaskProvider live in a separate list that Stop and Restart leave alone. A workspaces
 * manager that saves and deletes through a list and notifies the UI controller shares the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Tasks;
using Common.Core.Tasks.OperationItems;
using Common.Core.Tasks.Processors;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using Unity;

namespace Common.Core.Managers
{
	public sealed class TaskManager : ITaskManager, IRestartable
	{
		/// <summary>
		/// Unity uses this parameterless constructor. Passing null makes Init fall back to
		/// GetDefaultSettings.
		/// </summary>
		[InjectionConstructor]
		public TaskManager()
			: this(null)
		{ }

		/// <summary>
		/// Guards Init, Stop and Restart. C# locks are reentrant, so Restart can hold the lock
		/// across Stop and Init, which take it again, and no other Stop or Init can run in between.
		/// </summary>
		private readonly object _sync = new object();

		/// <summary>
		/// Конструктор с настройками
		/// </summary>
		public TaskManager(List<TasksManagerSettings> settings)
		{
			// Assigned before Init because this list is readonly and kept across restarts; Init
			// replaces only _threads and the pool.
			_providerThreads = new List<OperationsProcessorBase>();

			Init(settings);
		}


		#region ITasksManger methods

		public void Schedule(Action action, PriorityEnum priority = PriorityEnum.P300, SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			// The priority is stored in the operation item as an int; the sub-priority is handed
			// to the pool on enqueue.
			var operation = OperationFactory.Create(action, (int)priority);
			EnqueueOperation(priority, subPriority, operation);
		}

		public void Schedule(string id, Action action, PriorityEnum priority = PriorityEnum.P300,
			SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			var operation = OperationFactory.Create(id, action, (int)priority);
			EnqueueOperation(priority, subPriority, operation);
		}

		public Task<T> ScheduleAsync<T>(Func<T> func, PriorityEnum priority = PriorityEnum.P300, SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			// CreateAwaitable returns the operation to enqueue (Item1) and the task the caller
			// awaits (Item2). The task is returned only after the operation is in the pool.
			var pair = OperationFactory.CreateAwaitable(func, (int)priority);
			EnqueueOperation(priority, subPriority, pair.Item1);

			return pair.Item2;
		}
		public Task ScheduleAsync(Action action, PriorityEnum priority = PriorityEnum.P300, SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			var pair = OperationFactory.CreateAwaitable(action, (int)priority);
			EnqueueOperation(priority, subPriority, pair.Item1);

			return pair.Item2;
		}

		public Task<T> ScheduleAsync<T>(string id, Func<T> func, PriorityEnum priority = PriorityEnum.P300,
			SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			var pair = OperationFactory.CreateAwaitable(id, func, (int)priority);
			EnqueueOperation(priority, subPriority, pair.Item1);

			return pair.Item2;
		}
		public Task ScheduleAsync(string id, Action action, PriorityEnum priority = PriorityEnum.P300,
			SubPriorityEnum subPriority = SubPriorityEnum.SubPriority400)
		{
			// The id is passed on here, so this operation can be found by it, like the other id
			// overloads.
			var pair = OperationFactory.CreateAwaitable(id, action, (int)priority);
			EnqueueOperation(priority, subPriority, pair.Item1);

			return pair.Item2;
		}

		public void RegisterTaskProvider(ITaskProvider taskProvider, int threadsCount, ThreadPriority threadPriority = ThreadPriority.Normal, 
			PriorityEnum priority = PriorityEnum.P300)
		{
			// Zero or negative counts are rejected before any thread is created.
			if (threadsCount <= 0)
			{
				throw new ArgumentException($"Invalid threads count {threadsCount}");
			}

			// One provider is shared by all threadsCount processors, each a non-resident thread
			// with the fixed three-minute idle time. They go to _providerThreads, so Ids does not
			// list them and Stop does not dispose them.
			var provider = new TaskToOperationsProvider(taskProvider, (int)priority);

			for (var i = 0; i < threadsCount; i++)
			{
				_providerThreads.Add(new NonResidentOperationsProcessor(threadPriority, provider, SeparateThreadsIdleTime));
			}
		}

		public bool ChangeOperationSubPriority(string operationKey, SubPriorityEnum newSubPriority)
		{
			// The sub-priority enum value is passed to the pool as a float, and the pool's result
			// for that key is returned as is.
			return _operationsPool.ChangeSubPriority(operationKey, (float)newSubPriority);
		}

		public void ClearQueue(PriorityEnum priority)
		{
			_operationsPool.ClearQueue((int)priority);
		}
		#endregion ITasksManger methods

		public void Stop()
		{
			lock (_sync)
			{
				// Stopping twice does nothing. Otherwise every worker is disposed first, and then
				// the pool is cleared.
				if (!IsRunning)
				{
					return;
				}

				_threads.ForEach(thread =>
				{
					thread.Dispose();
				});

				_operationsPool.ClearPool();

				IsRunning = false;
			}
		}

		public bool IsRunning { get; private set; }

		public void Restart()
		{
			lock (_sync)
			{
				Stop();

				// Restarts with the settings saved by the last Init, which already holds the
				// defaults if null was passed at construction.
				Init(_settings);
			}
		}

		private List<TasksManagerSettings> _settings;

		private void Init(List<TasksManagerSettings> settings)
		{
			lock (_sync)
			{
				// A null list selects the defaults, and the chosen list is kept for Restart.
				_settings = settings ?? GetDefaultSettings();

				// Each Init makes a fresh thread list and, in InitThreads, a fresh pool, so
				// nothing from before a Stop is reused.
				_threads = new List<OperationsProcessorBase>();

				InitThreads();

				IsRunning = true;
			}
		}

		private static List<TasksManagerSettings> GetDefaultSettings()
		{
			// Half the logical processors, at least one. With 8 processors this gives 4; with 1
			// processor it gives 0, which is raised to 1.
			var halfDefaultThreadsCount = Math.Max(Environment.ProcessorCount / 2, 1);

			var settings = new List<TasksManagerSettings> {
					new TasksManagerSettings
					{
						// There is one tier each for P100, P200, P300, P500 and P900. Higher tiers
						// get higher thread priorities, and the P200 and P300 tiers scale their
						// maximum with the processor count.
						TaskPriority = PriorityEnum.P100,
						ThreadPriority = ThreadPriority.Highest,
						MaxThreadsCount = 1,
						ResidentThreadsCount = 1,
						ThreadIdleTimeout = TimeSpan.FromMinutes(1)
					},
					new TasksManagerSettings
					{
						TaskPriority = PriorityEnum.P200,
						ThreadPriority = ThreadPriority.AboveNormal,
						MaxThreadsCount = halfDefaultThreadsCount,
						ResidentThreadsCount = 1,
						ThreadIdleTimeout = TimeSpan.FromMinutes(1)
					},
					new TasksManagerSettings
					{
						TaskPriority = PriorityEnum.P300,
						ThreadPriority = ThreadPriority.Normal,
						MaxThreadsCount = halfDefaultThreadsCount,
						ResidentThreadsCount = halfDefaultThreadsCount,
						ThreadIdleTimeout = TimeSpan.FromSeconds(30)
					},
					new TasksManagerSettings
					{
						TaskPriority = PriorityEnum.P500,
						ThreadPriority = ThreadPriority.BelowNormal,
						MaxThreadsCount = 1,
						ResidentThreadsCount = 1,
						ThreadIdleTimeout = TimeSpan.FromSeconds(15)
					},
					new TasksManagerSettings
					{
						TaskPriority = PriorityEnum.P900,
						ThreadPriority = ThreadPriority.Lowest,
						MaxThreadsCount = 1,
						ResidentThreadsCount = 1,
						ThreadIdleTimeout = TimeSpan.FromSeconds(60)
					}
				};

			return settings;
		}

		private void EnqueueOperation(PriorityEnum priority, SubPriorityEnum subPriority, IOperationItem operation)
		{
			_operationsPool.Enqueue(operation, (int)subPriority);
		}

		private void InitThreads()
		{
			// The pool is keyed by every PriorityEnum value as an int.
			_operationsPool = new OperationsPool(EnumHelper<PriorityEnum>.GetValues().Cast<int>());

			foreach (var settings in _settings)
			{
				// ResidentThreadsCountLimit is 1, so this is always exactly 1; the rest up to
				// MaxThreadsCount become non-resident threads that use ThreadIdleTimeout. With 8
				// processors the P300 tier has MaxThreadsCount 4, giving 1 resident and 3
				// non-resident threads. P100 has a maximum of 1, giving 1 resident and 0
				// non-resident threads.
				var residentThreadsCount = Math.Min(Math.Max(settings.ResidentThreadsCount, 1), ResidentThreadsCountLimit);
				var nonResidentThreadsCount = Math.Max(settings.MaxThreadsCount - residentThreadsCount, 0);

				for (var i = 0; i < residentThreadsCount; i++)
				{
					// Every processor gets its own provider over the shared pool, bound to the
					// tier's priority.
					var provider = new PooledOperationsProvider(_operationsPool, (int)settings.TaskPriority);
					var taskProcessor = new ResidentOperationsProcessor(settings.ThreadPriority, provider);
					_threads.Add(taskProcessor);
				}

				for (var i = 0; i < nonResidentThreadsCount; i++)
				{
					var provider = new PooledOperationsProvider(_operationsPool, (int)settings.TaskPriority);
					var taskProcessor = new NonResidentOperationsProcessor(settings.ThreadPriority, provider, settings.ThreadIdleTimeout);
					_threads.Add(taskProcessor);
				}
			}

		}


		#region Properties and fields

		private OperationsPool _operationsPool;

		private List<OperationsProcessorBase> _threads;
		private readonly List<OperationsProcessorBase> _providerThreads;

		/// <summary>
		/// A fresh list of the ids of the settings-built workers only.
		/// </summary>
		public List<int> Ids => _threads.Select(x => x.Id).ToList();

		private static readonly TimeSpan SeparateThreadsIdleTime = TimeSpan.FromMinutes(3);

		/// <summary>
		/// Caps resident threads per tier. Together with the floor of 1 in InitThreads, each tier
		/// gets exactly one.
		/// </summary>
		private const int ResidentThreadsCountLimit = 1;

		#endregion Properties and fields
	}

	/// <summary>
	/// Saves and deletes workspaces through the injected list and tells the UI controller when the
	/// list changes.
	/// </summary>
	public class WorkspacesManager : IWorkspacesManager
	{
		private readonly IUIController _uiController;
		private readonly IWorkspacesList _workspacesList;

		public WorkspacesManager(IUIController uiController, IWorkspacesList workspacesList)
		{
			_workspacesList = workspacesList;
			_uiController = uiController;
		}

		public string SaveWorkspace(string newWorkspaceName, IFiltersGroupDTO filtersGroup)
		{
			try
			{
				// The UI is notified only after a successful save. Argument and system exceptions
				// from the save are logged as warnings and return a null id, while other
				// exceptions propagate.
				var workspaceId = _workspacesList.Save(newWorkspaceName, filtersGroup);
				_uiController.RaiseWorkspacesListChanged();
				return workspaceId;
			}
			catch (Exception e) when (e is ArgumentException || e is SystemException)
			{
				Log.Warning(e);
				return null;
			}

		}

		public void DeleteWorkspace(string workspaceId)
		{
			var deleted = _workspacesList.Delete(workspaceId);
			// The notification is raised only when the list reports that something was deleted.
			if (deleted)
			{
				_uiController.RaiseWorkspacesListChanged();
			}
		}

		public void SetDefaultWorkspace(string workspaceId)
		{
			_workspacesList.SetDefaultWorkspaceId(workspaceId);
		}

		public void LoadUserWorkspaces()
		{
			// Unlike the other methods, this one tolerates a null list and then does nothing.
			_workspacesList?.LoadUserWorkspaces();
		}
	}
}
