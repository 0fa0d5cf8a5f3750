/*
 * Declares the crop model for a panorama. Callers report edits through methods such as
 * CropAngleChanged, CropWidthChanged and CropModeChanged, and the model notifies listeners through
 * the matching events. Some events are Func delegates, so the model pulls the actual and initial
 * crop adjustments and the pixel-to-unit ratio from whichever handler is attached. NavigateTo and
 * NavigateFrom bracket the crop session, and separate methods send analytics for apply, cancel and
 * mode choice.
 */
using System;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using Common.Infrastructure.Logics.Special;
using Common.ImageProcessing.Primitives;
using MiplWrapper;

namespace Common.Infrastructure.Interfaces
{
    public interface IPanoramaCropModel
    {
        bool IsModified { get; }

        event Action<double> CropAngleChanging;
        event Action<bool> CropAngleIsChanging;
        event Action<CropAdjustment> CropChanged;
        event Action<bool> CropControlLoaded;
        event Action<bool> CropIsGoldenRatioChanging;
        event Action<CropMode> CropModeChanging;
        event Action<FlipRotateInfo> FlipRotateChanged;
        event Action FlipRotateReseted;
        /// <summary>
        /// Invoking a Func event that has several handlers returns only the last handler's result,
        /// so each of these values comes from a single provider.
        /// </summary>
        event Func<CropAdjustment> GetActualCropAdjustment;
        event Func<double> GetActualPixelToUnitRatio;
        event Func<CropAdjustment> GetInitialCropAdjustment;
        event Action<bool> ModifiedChanged;
        event Action ResetCrop;
        event Action RotateCrop;
        event Action UpdateIsCropChanged;

        bool CanCrop();
        void CropAngleChanged(double angle);
        void CropHeightChanged(int height);
        void CropImage(CropAdjustment cropAdjustment);
        void CropIsGoldenRatioChanged(bool isGoldenRatio);
        void CropModeChanged(CropMode cropMode);
        void CropWidthChanged(int width);
        void GetAutoCropRect();
        void GetAutoHorizonAngle();
        /// <summary>
        /// Takes a double angle and an orientation. GetOrientationByAngle, by contrast, maps an
        /// integer angle to an orientation.
        /// </summary>
        double GetFlipRotateAngle(double angle, ImageOrientationEnum orientation);
        ImageOrientationEnum GetImageOrientation();
        ImageOrientationEnum GetOrientationByAngle(int angle);
        void InitDefaultSettings();
        bool IsCropChanged();
        bool IsOrientationChanged();
        void NavigateTo();
        void RaiseCropModeChangingEvent(CropMode cropMode);
        void RaiseHideCropProgress();
        void RaiseRotateCrop();
        void RaiseShowCropProgress();
        void Reset();
        void ResetAngle();
        /// <summary>
        /// Rotation is set and read as an int, while crop angle changes use a double.
        /// </summary>
        void SetRotateAngle(int angle);
        void UpdateCropChanged();
        int GetRotateAngle();
        void NavigateFrom();
        void SetIsCropControlLoaded(bool isLoaded);
        void CropLocationChanged(IntPoint oldValue, IntPoint newValue);
        void SendAnalyticsApply(CropModeEnum cropMode);
        void SendAnalyticsCancel();
        void SendAnalyticsCropMode(CropModeEnum cropMode);
        void SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent);
    }
}
