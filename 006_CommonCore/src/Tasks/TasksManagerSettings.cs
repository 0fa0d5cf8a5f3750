/*
 * Plain settable options for maximum and resident thread counts, the thread idle timeout, thread
 * priority and task priority, with no validation.
 */
using System;
using System.Threading;
using Common.Infrastructure.Enums;

namespace Common.Core.Tasks
  {
  public class TasksManagerSettings
    {
    public int MaxThreadsCount { get; set; }
    public int ResidentThreadsCount { get; set; }
    public TimeSpan ThreadIdleTimeout { get; set; }
    public ThreadPriority ThreadPriority { get; set; }
    public PriorityEnum TaskPriority { get; set; }
    }
  }
