using Common.Infrastructure.ImageProcessing;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// History manager for generative erase.
    /// </summary>
    public interface IGenEraseHistoryManager
    {
        /// <summary>
        /// Gets generative erase processor.
        /// </summary>
        IGenEraseProcessor GenEraseProcessor
        { get; }

        /// <summary>
        /// Add state.
        /// </summary>
        /// <param name="state">State.</param>
        void StateChanged(object state);
    }
}
