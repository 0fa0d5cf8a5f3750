using System;
using System.Threading.Tasks;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Base interface for changing actions.
    /// </summary>
    public interface IAction
    {
        /// <summary>
        /// Action executor.
        /// </summary>
        Task ExecuteAsync();

        /// <summary>
        /// Action unexecutor.
        /// </summary>
        Task UnExecuteAsync();

        /// <summary>
        /// Can execute.
        /// </summary>
        bool CanExecute();
        
        /// <summary>
        /// Can unexecute.
        /// </summary>
        bool CanUnExecute();

        /// <summary>
        /// Check can merged actions.
        /// </summary>
        /// <param name="followingAction">Action to merge (this will be discarded: if returned true)</param>
        /// <returns>"True" if action was merged</returns>
        bool TryToMerge(IAction followingAction);
    }
}
