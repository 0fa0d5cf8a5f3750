/*
 * Forwards brush, mask and gradient work on an image document to the injected BrushManager, then
 * records the finished result as a history step and sends an analytics event.
 * CreateMiplBrushController must run first: it stores the layout name used in history labels and,
 * unless reinitialising, clears the stroke flag. Stroke sets that flag, and the SaveBrush
 * overloads check it, so a session with no strokes leaves history unchanged. Gradient saves skip
 * that check and always add a step.
 */
using System.Windows;
using MiplWrapper;
using Common.Core.Interfaces;
using Common.Core.Managers.Brush;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using Common.Web.Helpers;
using System.Threading.Tasks;
using Unity;

namespace Common.Core.Services
{
    public class BrushService : IBrushService
    {
        private BrushManager _brushManager;
        /// <summary>
        /// Layout name captured by CreateMiplBrushController and inserted into history labels; it
        /// stays null until that method has run once.
        /// </summary>
        private string _layoutName;
        /// <summary>
        /// True once Stroke has run since the last non-reinit controller creation. SaveBrush,
        /// FinishBrush and CancelBrush do not reset it, so only a fresh CreateMiplBrushController
        /// clears it.
        /// </summary>
        private bool _isStroke;

        public uint IDLayer => _brushManager.IDLayer;

        [InjectionConstructor]
        public BrushService(BrushManager brushManager)
        {
            _brushManager = brushManager.OrThrowIfNull(nameof(brushManager));
        }

        #region Brush Controller

        /// <summary>
        /// Creates native brush controller
        /// </summary>
        public void CreateMiplBrushController(BrushServiceMode mode, IImageDocument document, ILayout layout, bool modeReinit = false)
        {
            // A mode reinit keeps the flag, so strokes made before switching modes still count
            // when SaveBrush runs.
            if (!modeReinit)
                _isStroke = false;

            // The layout name is read before the manager is called, so a null layout fails here
            // before the native controller is touched.
            _layoutName = layout.Name;
            _brushManager.CreateMiplBrushController(mode, document, layout);
        }

        /// <summary>
        /// Sets brush setting
        /// </summary>
        public void SetBrushSetting(IImageDocument document, BrushSettingWrapper brushSetting)
        {
            _brushManager.SetBrushSetting(document, brushSetting);
        }

        /// <summary>
        /// Sets mask setting
        /// </summary>
        public void SetMaskSetting(IImageDocument document, MaskSettingWrapper maskSetting)
        {
            _brushManager.SetMaskSetting(document, maskSetting);
        }

        /// <summary>
        /// Forces density feather applying
        /// </summary>
        public void ForceDensityFeatherApplying(IImageDocument document)
        {
            _brushManager.ForceDensityFeatherApplying(document);
        }

        /// <summary>
        /// Sets brush mode
        /// </summary>
        public void SetBrushMode(IImageDocument document, BrushModeEnum brushMode)
        {
            _brushManager.SetBrushMode(document, brushMode);
        }

        /// <summary>
        ///  Starts applying the brush on the image
        /// </summary>
        public Task StartBrushAsync(IImageDocument document)
        {
            return _brushManager.StartBrushAsync(document);
        }

        /// <summary>
        /// Finishes applying the brush on the image
        /// </summary>
        public void FinishBrush(IImageDocument document)
        {
            _brushManager.FinishBrush(document);
        }

        #endregion

        #region History

        /// <summary>
        /// Saves linear gradient
        /// </summary>
        public void SaveLinearGradient(IImageDocument document)
        {
            // The format string is translated first, so the translation must keep the {0}
            // placeholder; for a layout named "Sky" the English label is "Sky: Gradient Mask
            // Applied".
            var label = string.Format("{0}: Gradient Mask Applied".Translate(), _layoutName);
            document.HistoryService.AddStep(label, document.CancellationToken);
            string labelAnalytics = GetLabel(document);
            // The returned task is not awaited, so the save does not wait for the analytics send
            // and sees none of its failures.
            Analytics.SendAsync(AnalyticsEventsEnum.AppliedLinearGradientMask, labelAnalytics, document.Guid);
        }

        /// <summary>
        /// Saves radial gradient
        /// </summary>
        public void SaveRadialGradient(IImageDocument document)
        {
            var label = string.Format("{0}: Gradient Mask Applied".Translate(), _layoutName);
            document.HistoryService.AddStep(label, document.CancellationToken);
            string labelAnalytics = GetLabel(document);
            Analytics.SendAsync(AnalyticsEventsEnum.AppliedRadialGradientMask, labelAnalytics, document.Guid);
        }

        /// <summary>
        /// Saves brush application to history
        /// </summary>
        public void SaveBrush(IImageDocument document)
        {
            // Without a stroke, only the no-strokes event is sent and history is left untouched.
            if (!_isStroke)
            {
                Analytics.SendAsync(AnalyticsEventsEnum.BrushNoStrokes);
                return;
            }

            var label = string.Format("{0}: Strokes Finished".Translate(), _layoutName);
            // This overload replaces the most recent history step instead of adding one, unlike
            // the customLayoutName overload below.
            document.HistoryService.ReplaceLastStepWith(label, document.CancellationToken);
            string labelAnalytics = GetLabel(document);

            Analytics.SendAsync(AnalyticsEventsEnum.Brush, labelAnalytics, document.Guid);
        }

        /// <summary>
        /// Saves brush application to history
        /// </summary>
        public void SaveBrush(string customLayoutName, IImageDocument document)
        {
            if (!_isStroke)
            {
                Analytics.SendAsync(AnalyticsEventsEnum.BrushNoStrokes);
                return;
            }

            // The caller's name replaces _layoutName in the label, and a new step is added rather
            // than replacing the last one.
            var label = string.Format("{0}: Strokes Finished".Translate(), customLayoutName);
            document.HistoryService.AddStep(label, document.CancellationToken);
            string labelAnalytics = GetLabel(document);
            Analytics.SendAsync(AnalyticsEventsEnum.Brush, labelAnalytics, document.Guid);
        }

        #endregion

        /// <summary>
        /// Cancels brush application
        /// </summary>
        public void CancelBrush(IImageDocument document)
        {
            _brushManager.CancelBrush(document);
        }

        /// <summary>
        /// Applies linear gradient
        /// </summary>
        public void ApplyLinearGradient(IImageDocument document, LinearGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyLinearGradient(document, setting, isPreview);
        }

        /// <summary>
        /// Applies radial gradient
        /// </summary>
        public void ApplyRadialGradient(IImageDocument document, RadialGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyRadialGradient(document, setting, isPreview);
        }

        /// <summary>
        /// Strokes on the received point from the active layer using the brush
        /// </summary>
        public void Stroke(IImageDocument document, Point point)
        {
            _brushManager.Stroke(document, point);

            // The flag is set only after the manager call returns, so a stroke that throws does
            // not mark the session as having strokes.
            if (!_isStroke)
                _isStroke = true;
        }

        /// <summary>
        /// Starts receiving mask of the designated layer to BrushController
        /// </summary>
        public void StartReceiveMask(IImageDocument document)
        {
            _brushManager.StartReceiveMask(document);
        }

        /// <summary>
        /// Stops receiving mask of the designated layer to BrushController
        /// </summary>
        public void StopReceiveMask(IImageDocument document)
        {
            _brushManager.StopReceiveMask(document);
        }

        /// <summary>
        /// Frees resources
        /// </summary>
        public void FreeResources(IImageDocument document)
        {
            _brushManager.FreeResources(document);
        }

        /// <summary>
        /// Set image orientation
        /// </summary>
        public void SetImageOrientation(IImageDocument document, FlipRotateInfo flipRotateInfo)
        {
            _brushManager.SetBrushImageOrientation(document, flipRotateInfo);
        }

        /// <summary>
        /// Check brush may be applied
        /// </summary>
        public bool IsBrushExist()
        {
            // Reflects only freehand strokes; applying a linear or radial gradient does not change
            // this result.
            return _isStroke;
        }

        /// <summary>
        /// Builds the analytics label. A filter's original name wins when present; otherwise the
        /// current layer type decides. For example, with no current filter on an Image layer the
        /// result is "Image Layer", and on any other layer type it is "Adjustment Layer".
        /// </summary>
        private string GetLabel(IImageDocument document)
        {
            // A missing filter and a filter whose NameOriginal is null both fall through to the
            // layer-type fallback, and the fallback strings are not translated.
            var label = document.CurrentFilter?.NameOriginal;

            if (label == null)
            {
                if (document.CurrentLayer.LayerType != LayerTypeEnum.Image)
                {
                    return "Adjustment Layer";
                }

                label = "Image Layer";
            }

            return label;
        }
    }
}
