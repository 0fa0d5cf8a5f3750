using System;
using System.Windows;

namespace Common.Core.Interfaces.Brush
{
    /// <summary>
    /// Base interface for mask models.
    /// </summary>
    public interface IBrushModel : INavigateAwareExtended
    {
        /// <summary>
        /// Start tracking mask changing.
        /// </summary>
        void StartReceiveMask();

        /// <summary>
        /// Stop tracking mask changing.
        /// </summary>
        void StopReceiveMask();

        /// <summary>
        /// Image size changed event.
        /// </summary>
        event Action<Size> ImageSizeChanged;
        
        /// <summary>
        /// Get image size
        /// </summary>
        /// <returns>ImageSize</returns>
        Size GetImageSize();
    }
}
