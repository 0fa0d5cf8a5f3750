/*
 * Declares the view state of a displayed image: zoom limits and modes, the load state with its
 * change event, panning, and conversion between mouse, image and pixel coordinates. Through the
 * using aliases, plain Size means System.Drawing.Size and plain Point means System.Windows.Point.
 * The other Point and Size types are therefore spelled out in full. InitImageState,
 * UpdateImageState, ParentGridSizeChanged and DpiChanged receive the full image size, the flip and
 * rotate info, the parent grid size and the DPI.
 */
using Common.Core.DataModels;
using Common.Core.Models.Image;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using System;
using System.Drawing;
using System.Windows;
using Size = System.Drawing.Size;
using Point = System.Windows.Point;

namespace Common.Core.Interfaces
{
    public interface IImageState
    {
        ImageStateInfo ImageStateInfo { get; }

        double MaxZoom { get; }

        double MinZoom { get; }

        /// <summary>
        /// ImageLoadStateChanged is an event, so handlers are added with += and removed with -=,
        /// unlike the delegate property below.
        /// </summary>
        event Action<ImageLoadState> ImageLoadStateChanged;

        /// <summary>
        /// A settable delegate property, so assigning it replaces any earlier handler instead of
        /// adding one beside it.
        /// </summary>
        Action<ImageStateInfo> ForceUpdateImageStateInfo { get; set; }

        void SetImageLoadState(ImageLoadState imageLoadState);
        ImageLoadState GetImageLoadState();
        void InitImageState(Size fullImageSize);

        /// <summary>
        /// isUseDpiScale is passed here and to the four-argument UpdateImageState overload.
        /// </summary>
        void LoadMode(System.Windows.Size parentGridSize, bool isUseDpiScale);

        void UpdateImageState(Size fullImageSize, FlipRotateInfo flipRotateInfo);

        void UpdateImageState(Size fullImageSize, System.Windows.Size parentGridSize, bool isUseDpiScale, FlipRotateInfo flipRotateInfo);

        void ZoomScaleStepChange(bool isIncrease);

        void ZoomScaleChange(double scale);

        /// <summary>
        /// The two ZoomScaleToPointChange overloads differ in their first argument: an absolute
        /// double scale, or an int scale delta.
        /// </summary>
        void ZoomScaleToPointChange(double scale, Point newPosition);

        void ZoomScaleToPointChange(int scaleDelta, Point newPosition);

        void ZoomToPointWithZoomModeChange(ZoomModeEnum zoomMode, Point newPosition);

        void ZoomImageToPoint(Point newZoomPosition);

        void MoveImage(Vector offset, Point currentPosition);

        void ParentGridSizeChanged(System.Windows.Size size);

        void DpiChanged(double dpi);

        void ZoomModeChange(ZoomModeEnum zoomMode);

        bool IsCanMoveImage();

        void SetIsCompareVisible(bool isVisible);

        /// <summary>
        /// Reset returns an IImageState, so a caller can chain on or keep the returned instance.
        /// </summary>
        IImageState Reset();

        Rectangle GetVisibleImageRect();

        /// <summary>
        /// GetImagePointInPixel returns whole pixels as System.Drawing.Point, while GetImagePoint
        /// and GetPixelPointFromImagePoint return fractional System.Windows.Point values.
        /// </summary>
        System.Drawing.Point GetImagePointInPixel(Point mousePosition);

        Point GetPixelPointFromImagePoint(Point imagePoint);

        Point GetImagePoint(Point mousePosition);

        Size GetImageSize();

        System.Windows.Size GetPartImageSize();

        double GetFitToScreenScale();

        Size GetLowImageSize(Size imageSize);

        /// <summary>
        /// One overload takes an image size and the other takes none.
        /// </summary>
        Size GetZoomImageSize(Size imageSize);

        Size GetZoomImageSize();

        Size GetFitToScreenImageSize(Size imageSize);

        ZoomModeEnum GetDefaultZoomMode();

        bool IsScaleBiggerThanFitToScreen();

        /// <summary>
        /// Maps a pixel of the shown (flipped and rotated) image to the pixel of the stored image.
        /// </summary>
        System.Drawing.Point GetFlipRotatePixel(System.Drawing.Point pixel);
    }
}
