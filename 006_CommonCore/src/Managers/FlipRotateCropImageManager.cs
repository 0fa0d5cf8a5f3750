/*
 * Keeps one FlipRotateInfo for the image and sends flip and rotate requests to the UI controller.
 * Each rotate or flip call raises a change carrying a freshly built single-step FlipRotateInfo and
 * leaves the held instance untouched. The held instance changes only through ResetFlipRotate and
 * the SetFlipRotateInfo overloads. UpdateImageSize passes it to the render manager's image
 * storage, and RaiseUIUpdate sends it to the UI.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums.FlipRotate;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Managers;

public class FlipRotateCropImageManager
{
    private IUIController _uiController;
    private IRenderManager _renderManager;

    public FlipRotateCropImageManager(IRenderManager renderManager, IUIController uiController)
    {
        FlipRotateInfo = new FlipRotateInfo();
        _renderManager = renderManager;
        _uiController = uiController;
    }

    /// <summary>
    /// Get-only, so this instance lasts for the manager's lifetime and is updated in place through
    /// its own methods rather than replaced.
    /// </summary>
    public FlipRotateInfo FlipRotateInfo { get; }

    public void RotateCW()
    {
        // Clockwise is requested as Rotation270, and counter-clockwise below as Rotation90.
        _uiController.RaiseFlipRotateChanged(new FlipRotateInfo(RotationAngle.Rotation270));
    }

    public void RotateCCW()
    {
        _uiController.RaiseFlipRotateChanged(new FlipRotateInfo(RotationAngle.Rotation90));
    }

    public void UpdateImageSize()
    {
        _renderManager.ImageStorage.UpdateImageSize(FlipRotateInfo);
    }

    public void FlipVertical()
    {
        _uiController.RaiseFlipRotateChanged(new FlipRotateInfo(isVerticalFlip:true));
    }
    public void FlipHorizontal()
    {
        _uiController.RaiseFlipRotateChanged(new FlipRotateInfo(isHorizontalFlip: true));
    }

    public void ResetFlipRotate()
    {
        // Only the held state is reset; RaiseUIUpdateAfterReset is a separate call that tells the
        // UI.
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

    public void RaiseUIUpdateAfterReset()
    {
        _uiController.RaiseFlipRotateReseted();
    }

    public void RaiseUIUpdate()
    {
        _uiController.RaiseFlipRotateChanged(FlipRotateInfo);
    }
}
