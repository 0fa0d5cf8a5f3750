/*
 * Connects the crop screen to the application's event aggregator and to the current document's
 * crop services. Incoming crop events arrive through subscriptions made in the constructor and are
 * relayed to public delegate fields that a consumer assigns. User edits are published back as
 * separate "Changed" events. NavigateTo must run before the crop-editing and crop-applying
 * methods, since it sets the document, disables zoom and compare, backs up hot/cold pixel state
 * and subscribes to flip-rotate events; NavigateFrom undoes the subscriptions and restores that
 * state. CropImage remaps the crop through the stored flip-rotate orientation before handing it to
 * the document's CropService.
 */
using System;
using System.Drawing;
using Common.Core.DataModels;
using static Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Crop.Converters;
using Common.Infrastructure.DataModels;
using CropAdjustment = Common.Core.DataModels.CropAdjustment;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.CropEvents;
using static Common.Infrastructure.Events.FlipRotateEvents;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using static Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using MiplWrapper;
using Prism.Events;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Unity;

namespace Common.Crop.Models
{
    public class CropImageModel
    {
        #region Fields

        private readonly IUIController _uiController;
        private readonly ILayersManager _layersManager;
        protected readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// These stay null until the first NavigateTo, which is why NavigateFrom checks them before
        /// unsubscribing.
        /// </summary>
        private SubscriptionToken _flipRotateSubscription;
        private SubscriptionToken _flipRotateResetedSubscription;

        /// <summary>
        /// Set by NavigateTo and by NewDocumentCreated. GetImageWithoutCrop, CropImage and the
        /// auto-crop/horizon methods dereference it unchecked, so they need a document first.
        /// </summary>
        private IImageDocument _document;

        #endregion

        #region Events

        /// <summary>
        /// These are assigned by the consumer. Relays invoke them with ?., so an unassigned Action
        /// is simply skipped, and an unassigned Func yields null, which CanCrop and CropImage
        /// handle as "no crop adjustment".
        /// </summary>
        public Action<CropMode> CropModeChanging;
        public Action<int> CropWidthChanging;
        public Action<int> CropHeightChanging;
        public Action<CropAdjustment> CropChanged;
        public Action<double> CropAngleChanging;
        public Action<bool> CropAngleIsChanging;
        public Action<bool> CropIsGoldenRatioChanging;
        public Action<bool> CropAngleManipulationChanged;
        public Action ResetCrop;
        public Action RotateCrop;
        public Func<CropAdjustment> GetActualCropAdjustment;
        public Func<CropAdjustment> GetInitialCropAdjustment;
        public Func<BitmapSource, BitmapSource> GetCropImage;
        public Action<FlipRotateInfo> FlipRotateChanged;
        public Action FlipRotateReseted;

        #endregion

        #region Public Methods

        [InjectionConstructor]
        public CropImageModel(IUIController uiController, ILayersManager layersManager, IEventAggregator eventAggregator)
        {
            _uiController = uiController.OrThrowIfNull(nameof(uiController));
            _layersManager = layersManager.OrThrowIfNull(nameof(layersManager));
            _eventAggregator = eventAggregator;
            // These subscriptions are made once per instance and are not tied to
            // NavigateTo/NavigateFrom, so crop events are relayed whenever a consumer has assigned
            // the delegates.
            Init();
        }

        public void NavigateTo(IImageDocument document)
        {
            _document = document;

            _layersManager.SetCurrentModeLayout(document);

            // Zoom and both compare modes are switched off on the toolbar while cropping.
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(false);
            _eventAggregator.GetEvent<CompareEnabled>().Publish(false);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(false);

            // Paired with RestoreColdHotPixels in NavigateFrom.
            _document.LayersService.BackupDisableColdHotPixels(document);

            // Unlike the Init subscriptions, these use the default thread option, so handlers run
            // on the publisher's thread.
            _flipRotateSubscription = _eventAggregator.GetEvent<FlipRotateChanged>().Subscribe(OnFlipRotateChanged);
            _flipRotateResetedSubscription = _eventAggregator.GetEvent<FlipRotateReseted>().Subscribe(OnFlipRotateReseted);
        }

        /// <summary>
        /// Outgoing edits use the "Changed" event types, while this model listens only to the
        /// "Changing" types, so publishing here does not loop back into its own handlers.
        /// </summary>
        public void CropModeChanged(CropMode cropMode)
        {
            _eventAggregator.GetEvent<CropModeChangedEvent>().Publish(cropMode);
        }

        public void CropAngleChanged(double angle)
        {
            _eventAggregator.GetEvent<CropAngleChangedEvent>().Publish(angle);
        }

        public void CropWidthChanged(int width)
        {
            _eventAggregator.GetEvent<CropWidthChangedEvent>().Publish(width);
        }

        public void CropHeightChanged(int height)
        {
            _eventAggregator.GetEvent<CropHeightChangedEvent>().Publish(height);
        }

        public void CropIsGoldenRatioChanged(bool isGoldenRatio)
        {
            _eventAggregator.GetEvent<CropIsGoldenRatioChangedEvent>().Publish(isGoldenRatio);
        }

        /// <summary>
        /// Resets both flags through the delegates only; no aggregator event is published.
        /// </summary>
        public void InitDefaultSettings()
        {
            RaiseCropIsGoldenRatioChanging(false);
            RaiseCropAngleIsChanging(false);
        }

        public IImageDocument GetImageDocument() => _document;

        public Task<ImageVary> GetImageWithoutCrop()
        {
            var document = GetImageDocument();

            return document.CropService.GetFitToScreenWithoutCropAsync(document);
        }

        public void RaiseShowCropProgress()
        {
            // The progress text is translated before it is shown.
            _eventAggregator.GetEvent<ShowProgress>()
                .Publish(new BlockingProgressInfo("Applying Crop...".Translate()));
        }

        public void RaiseHideCropProgress()
        {
            _eventAggregator.GetEvent<HideProgress>().Publish();
        }

        public void SendAnalyticsApply(CropModeEnum cropMode)
        {
            // With no document, the analytics call is sent with a null document id.
            Analytics.SendAsync(AnalyticsEventsEnum.CropApply, cropMode.GetCropModeName(false), _document?.Guid);
        }

        public void SendAnalyticsCancel()
        {
            Analytics.SendAsync(AnalyticsEventsEnum.CropCancel, null, _document?.Guid);
        }

        /// <summary>
        /// Only these five crop events are forwarded; any other value is ignored without error.
        /// </summary>
        public void SendAnalyticsEvent(AnalyticsEventsEnum analyticsEvent)
        {
            if (analyticsEvent == AnalyticsEventsEnum.CropAutoCrop ||
                analyticsEvent == AnalyticsEventsEnum.CropAutoHorizon || analyticsEvent == AnalyticsEventsEnum.CropRatio ||
                analyticsEvent == AnalyticsEventsEnum.CropRotate || analyticsEvent == AnalyticsEventsEnum.CropReset)
            {
                Analytics.SendAsync(analyticsEvent, null, _document?.Guid);
            }
        }

        #endregion

        #region Private Methods

        private void Init()
        {
            // A new document replaces _document even outside NavigateTo, without redoing the pixel
            // backup or the flip-rotate subscriptions.
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnDocumentChanged, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropAngleIsChangingEvent>().Subscribe(OnCropAngleIsChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropAngleChangingEvent>().Subscribe(OnCropAngleChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropModeChangingEvent>().Subscribe(OnCropModeChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropWidthChangingEvent>().Subscribe(OnCropWidthChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropHeightChangingEvent>().Subscribe(OnCropHeightChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropIsGoldenRatioChangingEvent>().Subscribe(OnCropIsGoldenRatioChangingEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropResetEvent>().Subscribe(OnCropResetEvent, ThreadOption.UIThread);
            _eventAggregator.GetEvent<CropAngleManipulationEvent>().Subscribe(OnCropAngleManipulationEvent, ThreadOption.UIThread);
        }

        private void OnDocumentChanged(IImageDocument document)
        {
            _document = document;
        }

        private void OnCropAngleManipulationEvent(bool isActive)
        {
            CropAngleManipulationChanged?.Invoke(isActive);
        }

        private void OnFlipRotateChanged(FlipRotateInfo obj)
        {
            FlipRotateChanged?.Invoke(obj);
        }

        private void OnFlipRotateReseted()
        {
            FlipRotateReseted?.Invoke();
        }

        public bool CanCrop()
        {
            var actualCropAdjustment = GetActualCropAdjustment?.Invoke();
            var initialCropAdjustment = GetInitialCropAdjustment?.Invoke();

            // Returns true when no actual adjustment is available, including when the delegate is
            // unassigned, and false only when the actual adjustment equals the initial one by
            // CropAdjustment.Equals.
            return actualCropAdjustment == null || !actualCropAdjustment.Equals(initialCropAdjustment);
        }

        public async Task CropImage()
        {
            var document = GetImageDocument();
            var cropAdjustment = GetActualCropAdjustment?.Invoke();
            // A missing FlipRotateInfo is treated as Identity, which skips the remapping below.
            var imageOrientation = document.ImageStorage.FlipRotateInfo?.GetImageOrientation() ?? ImageOrientationEnum.Identity;

            // A null adjustment bypasses remapping and goes to CropService as null.
            if (imageOrientation != ImageOrientationEnum.Identity && cropAdjustment != null)
            {
                // This mutates the object returned by GetActualCropAdjustment in place. Size is
                // mapped first, the centre is mapped against the full image size, and the location
                // is rebuilt from both. For example, centre (500,300) with size 200x100 gives
                // location (400,250).
                cropAdjustment.CropSize = MiplFlipRotateHelper.GetFlipRotateSize(cropAdjustment.CropSize, imageOrientation);
                cropAdjustment.CropCenter = MiplFlipRotateHelper.GetFlipRotatePoint(cropAdjustment.CropCenter,
                    document.ImageStorage.ImageInfo.ImageSize, imageOrientation);
                cropAdjustment.CropLocation = new Point(cropAdjustment.CropCenter.X - cropAdjustment.CropSize.Width / 2,
                    cropAdjustment.CropCenter.Y - cropAdjustment.CropSize.Height / 2);
                // Mirrored orientations reverse the angle's sign; see GetFlipRotateAngle.
                cropAdjustment.CropAngle = GetFlipRotateAngle(cropAdjustment.CropAngle, imageOrientation);
            }

            // The Mipl cache is cleared before cropping.
            _layersManager.ClearMiplCache(document);
            // ConfigureAwait(true) resumes on the captured context, so the presets preview update
            // runs there, such as on the UI thread when the call starts there.
            await document.CropService.CropImage(document, cropAdjustment, document.CancellationToken).ConfigureAwait(true);
            _uiController.UpdatePresetsPreview();
        }

        public void RaiseRotateCrop()
        {
            // The consumer rotates first, then the rotate analytics event is sent.
            RotateCrop?.Invoke();
            SendAnalyticsEvent(AnalyticsEventsEnum.CropRotate);
        }

        public void OnCropReset()
        {
            RaiseResetCrop();
        }

        public void RaiseCropModeChangingEvent(CropMode cropMode)
        {
            CropModeChanging?.Invoke(cropMode);
        }

        /// <summary>
        /// A mirror reverses rotation direction, so every mirrored orientation negates the angle
        /// while any other orientation keeps it. For example, 5 with MirrorVertical returns -5, and
        /// 5 with Identity returns 5.
        /// </summary>
        public double GetFlipRotateAngle(double angle, ImageOrientationEnum orientation)
        {
            switch (orientation)
            {
                case ImageOrientationEnum.MirrorHorizontal:
                case ImageOrientationEnum.MirrorVertical:
                case ImageOrientationEnum.MirrorHorizontalRotate270:
                case ImageOrientationEnum.MirrorHorizontalRotate90:
                    return -angle;
                default:
                    return angle;
            }
        }
        #endregion

        #region EventHandlers

        private void OnCropModeChangingEvent(CropMode cropMode)
        {
            RaiseCropModeChangingEvent(cropMode);
        }

        private void OnCropWidthChangingEvent(int width)
        {
            CropWidthChanging?.Invoke(width);
        }

        private void OnCropHeightChangingEvent(int height)
        {
            CropHeightChanging?.Invoke(height);
        }

        private void OnCropAngleChangingEvent(double angle)
        {
            CropAngleChanging?.Invoke(angle);
        }

        private void OnCropAngleIsChangingEvent(bool isChanging)
        {
            RaiseCropAngleIsChanging(isChanging);
        }

        private void RaiseCropAngleIsChanging(bool isChanging)
        {
            CropAngleIsChanging?.Invoke(isChanging);
        }

        private void OnCropIsGoldenRatioChangingEvent(bool isGoldenRatio)
        {
            RaiseCropIsGoldenRatioChanging(isGoldenRatio);
        }

        private void RaiseCropIsGoldenRatioChanging(bool isGoldenRatio)
        {
            CropIsGoldenRatioChanging?.Invoke(isGoldenRatio);
        }
        /// <summary>
        /// Both the public OnCropReset and the aggregator's CropResetEvent end here, so each reset
        /// also sends CropReset analytics.
        /// </summary>
        private void RaiseResetCrop()
        {
            ResetCrop?.Invoke();
            SendAnalyticsEvent(AnalyticsEventsEnum.CropReset);
        }

        /// <summary>
        /// The bool payload is ignored.
        /// </summary>
        private void OnCropResetEvent(bool obj)
        {
            OnCropReset();
        }

        #endregion

        /// <summary>
        /// The null checks let this run safely without a preceding NavigateTo. The tokens are not
        /// cleared after unsubscribing.
        /// </summary>
        internal void NavigateFrom()
        {
            if (_flipRotateSubscription != null)
            {
                _eventAggregator.GetEvent<FlipRotateChanged>().Unsubscribe(_flipRotateSubscription);
            }

            if (_flipRotateResetedSubscription != null)
            {
                _eventAggregator.GetEvent<FlipRotateReseted>().Unsubscribe(_flipRotateResetedSubscription);
            }

            // Null-conditional calls make this a no-op when there is no document or layers
            // service.
            _document?.LayersService?.RestoreColdHotPixels(_document);
        }

        public async Task GetAutoCropRectAsync()
        {
            var currentCropAdjustment = GetActualCropAdjustment?.Invoke();
            // Without a current adjustment, no auto-crop is requested and CropChanged is not
            // raised.
            if (currentCropAdjustment != null)
            {
                // The current crop size is passed to the auto-crop service.
                var rect = await _document.CropService.GetAutoCropRectAsync(_document, (int)currentCropAdjustment.CropSize.Width, (float)currentCropAdjustment.CropSize.Height);

                // The centre is derived from the returned rectangle. For example, x 10, y 20,
                // width 100, height 50 gives centre (60,45).
                var center = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                var cropAdjustment = new CropAdjustment
                {
                    CropSize = new Size(rect.Width, rect.Height),
                    CropAngle = currentCropAdjustment.CropAngle,
                    CropLocation = new Point(rect.X, rect.Y),
                    CropCenter = center,
                };

                // The result keeps the current crop angle and reaches the consumer through
                // CropChanged rather than a return value.
                CropChanged?.Invoke(cropAdjustment);
            }
        }

        public async Task GetAutoHorizonAngleAsync()
        {
            var angle = await _document.CropService.GetAutoHorizonAngleAsync(_document);
            // The detected angle goes through the same handler as aggregator angle events, so it
            // reaches CropAngleChanging.
            OnCropAngleChangingEvent(angle);
        }

        /// <summary>
        /// Returns false when there is no document, no image size or no stored crop adjustment.
        /// Otherwise IsCropAdjustmentChanged decides, given the image size.
        /// </summary>
        public bool IsCropChanged()
        {
            var activeCropAdjustment = false;
            var imageStorage = _document?.ImageStorage;
            var size = imageStorage?.ImageInfo?.ImageSize;
            if (size.HasValue)
            {
                if(imageStorage.CropAdjustment != null)
                {
                    activeCropAdjustment = imageStorage.CropAdjustment.IsCropAdjustmentChanged(size.Value);
                }
            }

            return activeCropAdjustment;
        }
    }
}
