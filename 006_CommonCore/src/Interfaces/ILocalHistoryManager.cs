using System;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Core.Models.History;
using Common.Core.Interfaces.History;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Local history manager interface.
    /// </summary>
    public interface ILocalHistoryManager
    {
        /// <summary>
        /// Causes when local history step changed.
        /// </summary>
        event Action<LocalHistoryStepEventArgs> LocalHistoryStepChanged;

        /// <summary>
        /// Gets common renderer.
        /// </summary>
        IImageComposer ImageComposer
        { get; }

        /// <summary>
        /// Gets undo/redo block manager instance.
        /// </summary>
        IImageOperationManager ImageOperationManager
        { get; }

        /// <summary>
        /// Gets history navigator.
        /// </summary>
        IHistoryNavigator HistoryNavigator
        { get; }

        /// <summary>
        /// Add state.
        /// </summary>
        /// <param name="state">State.</param>
        void StateChanged(object state);
    }
}
