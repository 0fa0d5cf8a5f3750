/*
 * Holds the flip/rotate state for the current image and shares it with the image storage. The
 * constructor creates one FlipRotateInfo and assigns it to IImageStorage.FlipRotateInfo. The
 * rotate, flip, reset and set calls only change that state. Recomputing the image size and
 * notifying the UI are separate steps, so callers invoke UpdateImageSize and RaiseUIUpdate, or
 * RaiseUIUpdateAfterReset, after a change.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Managers
{
    public class FlipRotateImageManager
    {
        private IImageStorage _imageStorage;
        private IUIController _uiController;

        public FlipRotateImageManager(
            IImageStorage imageStorage,
            IUIController uiController)
        {
            FlipRotateInfo = new FlipRotateInfo();

            _imageStorage = imageStorage;
            _imageStorage.FlipRotateInfo = FlipRotateInfo;
            _uiController = uiController;
        }

        public FlipRotateInfo FlipRotateInfo { get; }

        public void RotateCW()
        {
            FlipRotateInfo.RotateImageCW();
        }

        public void RotateCCW()
        {
            FlipRotateInfo.RotateImageCCW();

        }

        public void UpdateImageSize()
        {
            // Hands the current orientation state to the storage so it can recompute the image
            // size.
            _imageStorage.UpdateImageSize(FlipRotateInfo);
        }

        public void FlipVertical()
        {
            FlipRotateInfo.FlipImageVertical();
        }

        public void FlipHorizontal()
        {
            FlipRotateInfo.FlipImageHorizontal();
        }

        public void ResetFlipRotate()
        {
            FlipRotateInfo.Reset();
        }

        public void SetFlipRotateInfo(FlipRotateInfo flipRotateInfo)
        {
            FlipRotateInfo.SetFlipRotateInfo(flipRotateInfo);
        }

        public void SetFlipRotateInfo(ImageOrientationEnum imageOrientation)
        {
            FlipRotateInfo.SetFlipRotateInfo(imageOrientation);
        }

        /// <summary>
        /// Sends a reset notification carrying no state, unlike RaiseUIUpdate, which passes the
        /// current FlipRotateInfo.
        /// </summary>
        public void RaiseUIUpdateAfterReset()
        {
            _uiController.RaiseFlipRotateReseted();
        }

        public void RaiseUIUpdate()
        {
            _uiController.RaiseFlipRotateChanged(FlipRotateInfo);
        }

    }
}
