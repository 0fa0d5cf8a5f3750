using System;
using System.Windows;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Rework base interface for render managers.
    /// </summary>
    public interface ICommonRenderManager : IDisposable
    {
        /// <summary>
        /// Image storage.
        /// </summary>
        IImageStorage ImageStorage
        { get; }

        /// <summary>
        /// Image state.
        /// </summary>
        IImageState ImageState
        { get; }
            
        /// <summary>
        /// Switch the gl window between rendering and not rendering mode.
        /// </summary>
        /// <param name="isRender">Sets which mode is enabled true-render.</param>
        void SetRenderGLView(bool isRender);

        /// <summary>
        /// Run and concurrent execution MIPL with zoom ZoomMode.FitToScreen.
        /// </summary>
        /// <param name="imageSize">Size of the image in the currently open sandwich.</param>
        void InitRender(IntSize imageSize);

        /// <summary>
        /// Event occurs when position of image changed.
        /// </summary>
        event Action<Point> PositionChanged;

        /// <summary>
        /// Event occurs when scale of image changed.
        /// </summary>
        event Action<double> ScaleChanged;

        /// <summary>
        /// Event occures, when ScaleToFit min scale changed.
        /// </summary>
        event Action<double> FitToScreenScaleChanged;

        /// <summary>
        /// Event occurs when current zoom mode changed.
        /// </summary>
        event Action<ZoomModeEnum> ZoomModeChanged;

        /// <summary>
        /// Event occurs when image grid is changed.
        /// </summary>
        event Action<Size> ImagesGridSizeChanged;

        /// <summary>
        /// Event occurs when image state is changed.
        /// </summary>
        event Action<ImageStateInfo> ImageStateInfoChanged;

        /// <summary>
        /// Event occurs when ImageStatInfo is changed and render manager process it.
        /// </summary>
        event Action ImageStateInfoChanging;

        /// <summary>
        /// Event occurs when render gl view mode is changed.
        /// </summary>
        event Action<bool> RenderGLView;
        
        /// <summary>
        /// Counterpart of RenderStarted. Both are plain methods that callers invoke, not events to
        /// subscribe to, though their summaries read like events. RenderStarted's summary says
        /// resources can't be released while an image change is under way, so a caller that starts
        /// a render reports its end here.
        /// </summary>
        void RenderFinished();
        
        /// <summary>
        /// Event occurs when image is changed and resource can not released.
        /// </summary>
        void RenderStarted();
    }
}
