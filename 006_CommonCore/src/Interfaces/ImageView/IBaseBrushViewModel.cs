using System.Windows;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.ImageView
{
    /// <summary>
    /// Interface for base brush view model.
    /// </summary>
    public interface IBaseBrushViewModel
    {
        /// <summary>
        /// On mouse enter to brush zone.
        /// </summary>
        /// <param name="currentImagePosition">Current image position.</param>
        /// <param name="args">Arguments.</param>
        void Enter(Point currentImagePosition, System.Windows.Input.MouseEventArgs args);

        /// <summary>
        /// On mouse left from brush zone.
        /// </summary>
        /// <param name="currentImagePosition">Current image position.</param>
        /// <param name="args">Arguments.</param>
        void Leave(Point currentImagePosition, System.Windows.Input.MouseEventArgs args);

        /// <summary>
        /// Load control settings.
        /// </summary>
        /// <param name="controlSettings">Control settings.</param>
        void LoadControlSettings(IControlSettings controlSettings);

        /// <summary>
        /// Reset control settings.
        /// </summary>
        void ResetControlSettings();

        /// <summary>
        /// Start brush drawing.
        /// </summary>
        /// <param name="zoomMode">Zoom mode.</param>
        /// <param name="args">Event args.</param>
        void StartBrush(ZoomModeEnum zoomMode, System.Windows.Input.ManipulationStartedEventArgs args);

        /// <summary>
        /// Stop brush drawing.
        /// </summary>
        /// <param name="zoomMode">Zoom mode.</param>
        /// <param name="args">Event args.</param>
        void StopBrush(ZoomModeEnum zoomMode, System.Windows.Input.MouseButtonEventArgs args);

        /// <summary>
        /// Call on mouse position change.
        /// </summary>
        /// <param name="position">New position.</param>
        /// <param name="args">Event args.</param>
        void MoveMouse(Point position, System.Windows.Input.MouseEventArgs args);

        /// <summary>
        /// Start manipulation timer.
        /// </summary>
        /// <param name="args">Event args.</param>
        void HandleManipulationStarted(System.Windows.Input.ManipulationStartedEventArgs args);

        /// <summary>
        /// Handle manipulation.
        /// </summary>
        /// <param name="position">Manipulation position.</param>
        /// <param name="args">Event args.</param>
        void HandleManipulation(Point position, System.Windows.Input.ManipulationDeltaEventArgs args);

        /// <summary>
        /// Stop brush drawing.
        /// </summary>
        /// <param name="zoomMode">Zoom mode.</param>
        /// <param name="args">Event args.</param>
        void StopBrush(ZoomModeEnum zoomMode, System.Windows.Input.ManipulationCompletedEventArgs args);

        /// <summary>
        /// Cancel brush drawing.
        /// </summary>
        void CancelBrush();
    }
}
