using Common.Infrastructure.Enums;
using System.Windows;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// Interface for base mask view model.
    /// </summary>
    public interface IGenerativeBrushViewModel : IBaseBrushViewModel
    {
        /// <summary>
        /// Start brush drawing.
        /// </summary>
        /// <param name="zoomMode">Zoom mode.</param>
        /// <param name="args">Event args.</param>
        void StartBrush(ZoomModeEnum zoomMode, System.Windows.Input.MouseButtonEventArgs args);
    }
}
