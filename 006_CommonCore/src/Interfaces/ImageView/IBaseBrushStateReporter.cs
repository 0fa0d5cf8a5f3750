using System;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// Interface for brushes which store state events.
    /// </summary>
    public interface IBaseBrushStateReporter
    {
        /// <summary>
        /// Event occurs when mouse enter view.
        /// </summary>
        event Action MouseEnter;

        /// <summary>
        /// Event occurs when mouse leave view.
        /// </summary>
        event Action MouseLeave;
    }
}
