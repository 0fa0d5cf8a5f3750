using Common.Infrastructure.ImageProcessing;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// History manager for generative expand.
    /// </summary>
    public interface IGenExpandHistoryManager
    {
        /// <summary>
        /// Gets generative expand processor.
        /// </summary>
        IGenExpandProcessor GenExpandProcessor
        { get; }

        /// <summary>
        /// Add state.
        /// </summary>
        /// <param name="state">State.</param>
        void StateChanged(object state);
    }
}
