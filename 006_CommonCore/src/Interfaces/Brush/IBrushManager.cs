using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Brush
{
    /// <summary>
    /// Interface for manager which can control brush instruments.
    /// </summary>
    public interface IBrushManager
    {
        /// <summary>
        /// Check whether layer already exists with new mask
        /// </summary>
        /// <returns>Return True if finished successfully.</returns>
        public bool EditAlreadyExists();

        /// <summary>
        /// Create mask or in case of resume brush - add operation to current mask
        /// </summary>
        void BeginBrush();
        
        /// <summary>
        /// Finish mask
        /// </summary>
        /// <param name="destinationMode">Current mode.</param>
        void FinishBrush(NavigationToViewEnum destinationMode);
    }
}
