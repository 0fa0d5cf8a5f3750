/*
 * Connects an orientation editing view to the document's filter service for one filter with four
 * effects: horizontal shift, vertical shift, blend and rotation. A mode-change event, subscribed
 * at construction, supplies the layer and filter. InitBrush then reads the stored effect values,
 * rescales them, clamps out-of-range ones and writes those back, and hands the values to the view
 * through OrientationFromCoreSet. View edits flow back through PreviewUpdateOrientation and
 * UpdateOrientation, which apply any flip/rotate transform and rescale to stored units. NavigateTo
 * attaches render manager and document handlers that NavigateFrom detaches, so the two calls must
 * alternate.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using static Common.Core.Events.DocumentEvents;
using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Models;
using Common.Core.Models.Image;
using Common.Infrastructure;
using Common.Infrastructure.Enums;
using static Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.ImageView;
using Common.Infrastructure.Models.FlipRotate;
using Prism.Events;
using Unity;

namespace Common.SetOrientation.Models
{    
    /// <summary>
    /// Провайдер Orintation фильтра.
    /// </summary>
    public class SetOrientationModel
    {
        #region Fields
        /// <summary>
        /// Рендингер
        /// </summary>
        private readonly IRenderManager _renderManager;

        /// <summary>
        /// Попуб ивент.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Set to true by InitBrush and cleared by CleanBrush; no other code in this class reads
        /// it.
        /// </summary>
        private bool _isInited = false;

        #region CurrentState

        /// <summary>
        /// Текущая область изображения.
        /// </summary>
        private Rectangle _currentImageRect;

        /// <summary>
        /// Текущий размер изображения.
        /// </summary>
        private System.Windows.Size _imagesGridSize;

        /// <summary>
        /// Текущий слой.
        /// </summary>
        private ILayer _currentLayer;

        /// <summary>
        /// Текущий фильтр.
        /// </summary>
        private IFilterDTO _filter;

        /// <summary>
        /// Эффект горизонтального сдвига.
        /// </summary>
        private IEffectDTO _horizontalShift;

        /// <summary>
        /// Эффект Orientation.
        /// </summary>
        private IEffectDTO _orientationBlend;

        /// <summary>
        /// Эффект Orientatio Rotation.
        /// </summary>
        private IEffectDTO _orientationRotation;

        /// <summary>
        /// Эффект вертикального сдвига.
        /// </summary>
        private IEffectDTO _verticalShift;

        #endregion
        #region Subscription Tokens

        /// <summary>
        /// Текущий документ.
        /// </summary>
        private IImageDocument _imageDocument;

        /// <summary>
        /// Токен подписки на событие изменения эффекта.
        /// </summary>
        private SubscriptionToken _effectUpdatedSubcriptionToken;

        /// <summary>
        /// Токен на обновление текущего слоя.
        /// </summary>
        private SubscriptionToken _layoutChangedSubcriptionToken;

        /// <summary>
        /// Токен подписки на событие обновления кисти.
        /// </summary>
        private SubscriptionToken _reinitBrushSubcriptionToken;
        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Возникает при изменении текущего масштаба изображения.
        /// </summary>
        public event Action<ImageVary> ImageCurrentChanged;

        /// <summary>
        /// Возникает при изменении текущего масштаба части изображения.
        /// </summary>
        public event Action<ImageVary> PartImageCurrentChanged;

        /// <summary>
        /// Текущий слой был изменён.
        /// </summary>
        public event Action CurrentLayoutChanged;

        /// <summary>
        /// Событие на обновление имени фитльра.
        /// </summary>
        public event Action<string> FilterNameChanged;

        /// <summary>
        /// Событие на обновление значений orientation.
        /// </summary>
        public event Action<double, double, double, double> OrientationFromCoreSet;


        /// <summary>
        /// Событие на обновление только горизонтального shift.
        /// </summary>
        public event Action<double> HorShiftFromCoreSet;

        /// <summary>
        /// Событие на обновление только вертикального shift.
        /// </summary>
        public event Action<double> VertShiftFromCoreSet;

        /// <summary>
        /// Событие на blend от core.
        /// </summary>
        public event Action<double> BlendFromCoreSet;

        /// <summary>
        /// Событие на Rotation от core.
        /// </summary>
        public event Action<double> RotationFromCoreSet;

        /// <summary>
        /// Carries the new grid size, and is raised only while a document is set.
        /// </summary>
        public event Action<System.Windows.Size> ImageSizeChanged;

        #endregion
        #region Constructor

        public SetOrientationModel(IRenderManager renderManager)
        {
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            // The aggregator comes from the shared EventContainer, so events published elsewhere
            // through that container reach this model.
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            // Init subscribes to mode changes in the constructor, not in NavigateTo. This means
            // the filter and effect fields can be filled before navigation, and NavigateFrom does
            // not remove this subscription.
            Init();
        }
        #endregion
        #region Methods
        /// <summary>
        ///     Процесс навигации.
        /// </summary>
        /// <param name="document">Текущий документ.</param>
        public void NavigateTo(IImageDocument document)
        {
            // Each call adds these three handlers again, so every NavigateTo needs one matching
            // NavigateFrom, or the handlers run more than once per render event.
            _renderManager.ImageStateInfoChanged += OnImageStateInfoChanged;            
            _renderManager.ImageCurrentZoomChanged += OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged += OnImageCurrentPartChanged;

            var disableZoomEvent = _eventAggregator.GetEvent<ZoomEnabled>();
            // Publishes false on the zoom, compare and quick compare enable events while this mode
            // is active; this class never publishes true for them.
            disableZoomEvent.Publish(false);

            var disableCompareEvent = _eventAggregator.GetEvent<CompareEnabled>();
            disableCompareEvent.Publish(false);
            
            var disableQuickCompareEvent = _eventAggregator.GetEvent<QuickCompareEnabled>();
            disableQuickCompareEvent.Publish(false);


            _imageDocument = document;

            // Document events are subscribed only when a document is given; NavigateFrom uses the
            // same null check to decide whether to unsubscribe.
            if (_imageDocument != null)
            {
                // The Prism subscription runs the handler on the UI thread and keeps only a weak
                // reference (keepSubscriberReferenceAlive is false), so it does not keep this
                // model alive; the token is kept for unsubscribing.
                _layoutChangedSubcriptionToken = _eventAggregator
                    .GetEvent<CurrentLayoutChanged>()
                    .Subscribe(OnCurrentLayoutChanged, ThreadOption.UIThread, false);

                _reinitBrushSubcriptionToken = _eventAggregator
                    .GetEvent<ReinitBrush>()
                    .Subscribe(OnReinitBrush, ThreadOption.UIThread, false);

                _effectUpdatedSubcriptionToken = _eventAggregator
                    .GetEvent<EffectUpdated>()
                    .Subscribe(OnEffectUpdated, ThreadOption.UIThread, false);
            }
        }

        /// <summary>
        ///     Процесс навигации обратно.
        /// </summary>
        public void NavigateFrom()
        {
            _renderManager.ImageStateInfoChanged -= OnImageStateInfoChanged;
            _renderManager.ImageCurrentZoomChanged -= OnImageCurrentChanged;
            _renderManager.ImageCurrentPartZoomChanged -= OnImageCurrentPartChanged;

            // Runs on every NavigateFrom, even when no document was set.
            CleanBrush();

            if (_imageDocument != null)
            {

                // The document is cleared before unsubscribing. From then on, the zoom handlers
                // that check _imageDocument for null return early, and RaiseImageSizeChanged stops
                // raising its event.
                _imageDocument = null;
                _eventAggregator.GetEvent<CurrentLayoutChanged>().Unsubscribe(_layoutChangedSubcriptionToken);
                _eventAggregator.GetEvent<ReinitBrush>().Unsubscribe(_reinitBrushSubcriptionToken);
                _eventAggregator.GetEvent<EffectUpdated>().Unsubscribe(_effectUpdatedSubcriptionToken);
            }
        }

        /// <summary>
        /// Обработчик на смену размеров изображения.
        /// </summary>
        public void OnImageStateInfoChanged(ImageStateInfo imageStateInfo)
        {
            // Ignores null info and unchanged sizes. The stored size is updated even without a
            // document, but RaiseImageSizeChanged then raises nothing.
            if (imageStateInfo != null && imageStateInfo.ImagesGridSize != _imagesGridSize)
            {
                _imagesGridSize = imageStateInfo.ImagesGridSize;
                RaiseImageSizeChanged();
            }
        }

        /// <summary>
        ///     Сброс изменений.
        /// </summary>
        public void Reset()
        {
            try
            {
                // Without a document or filter service, nothing happens; the brush flag is not
                // cleared either.
                if (_imageDocument?.FiltersService == null)
                    return;

                CleanBrush();
                // After the reset, InitBrush rereads the effect values and sends them to the view.
                // A cancelled reset is caught below and stops the reset without an error.
                _imageDocument.FiltersService.ResetFilter(_imageDocument, _filter, true);
                InitBrush();
            }
            catch(OperationCanceledException ex)
            {

            }
        }
        
        /// <summary>
        /// Sends values as a preview with no filter name or history text. Unlike UpdateOrientation,
        /// it does not catch OperationCanceledException.
        /// </summary>
        internal void PreviewUpdateOrientation(double hShift, double vShift, double blend, double angle)
        {
            if (_imageDocument?.FiltersService == null)
                return;

            /// UG-7378 
            if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
            {
                // When a flip/rotate is active, the angle and the shift point are mapped through
                // the Apply transform before storage. InitBrush and OnEffectUpdated use the Invert
                // transform on the way back, so the view works in the untransformed values.
                angle = FlipRotateHelper.ApplyFlipRotateTransformAngle(angle, _imageDocument?.FlipRotateImageManager.FlipRotateInfo);
                var transformPoint = FlipRotateHelper.ApplyFlipRotateTransformPoint(new System.Windows.Point(hShift, vShift), _imageDocument?.FlipRotateImageManager.FlipRotateInfo);
                hShift = transformPoint.X;
                vShift = transformPoint.Y;
            }

            // Values are converted to stored units by GetEffectsList before being sent.
            _imageDocument.FiltersService.PreviewUpdateEffects(_imageDocument, GetEffectsList(hShift, vShift, blend, angle));
        }
        
        /// <summary>
        /// Commits the values through UpdateEffects together with the filter name and the
        /// translated "Orientation changed" text; OperationCanceledException is caught and ignored.
        /// </summary>
        internal void UpdateOrientation(double hShift, double vShift, double blend, double angle)
        {
            try
            {
                if (_imageDocument?.FiltersService == null)
                    return;

                /// UG-7378 
                if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                {
                    // This uses the same flip/rotate mapping as PreviewUpdateOrientation, so
                    // previewed and committed values agree.
                    angle = FlipRotateHelper.ApplyFlipRotateTransformAngle(angle, _imageDocument?.FlipRotateImageManager.FlipRotateInfo);
                    var transformPoint = FlipRotateHelper.ApplyFlipRotateTransformPoint(new System.Windows.Point(hShift, vShift), _imageDocument?.FlipRotateImageManager.FlipRotateInfo);
                    hShift = transformPoint.X;
                    vShift = transformPoint.Y;
                }

                // _filter must already be set by a mode-change event, or reading _filter.Name
                // throws.
                _imageDocument.FiltersService.UpdateEffects(_imageDocument,
                    _filter.Name, TranslatorExtension.Translate("Orientation changed"),
                    GetEffectsList(hShift, vShift, blend, angle));
            }
            catch(OperationCanceledException ex)
            {

            }
        }


        /// <summary>
        /// Получить список эффектов.
        /// </summary>
        /// <param name="hShift">Горизонтальное смещение.</param>
        /// <param name="vShift">Вертикальное смещение.</param>
        /// <param name="blend">Смешивание.</param>
        /// <param name="angle">Угол в радианах.</param>
        /// <returns>Список эффектов.</returns>
        private List<(IEffectDTO effect, double value)> GetEffectsList(double hShift, double vShift, double blend, double angle)
        {
            // The pairs follow a fixed order: horizontal shift, vertical shift, blend, rotation.
            // An effect field that was not found is passed as null.
            var list = new List<(IEffectDTO effect, double value)>();
            list.Add((_horizontalShift, ToMipl(hShift, false)));
            list.Add((_verticalShift, ToMipl(vShift, false)));
            list.Add((_orientationBlend, ToMipl(blend, false)));
            // Only rotation takes the angle path. For example, an angle of π/2 is stored as -90,
            // while a shift of 0.5 is stored as 50.
            list.Add((_orientationRotation, ToMipl(angle, true)));
            return list;
        }

        /// <summary>
        /// Убрать изменения кисти.
        /// </summary>
        private void CleanBrush()
        {
            // Clearing the flag is the only effect of this method.
            if (_isInited)
            {
                _isInited = false;
            }
        }

        /// <summary>
        /// Привести из MIPL-параметра.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="paramName">Название параметра.</param>
        /// <returns>Преведённое значение.</returns>
        private double FromMipl(double value, string paramName)
        {
            // The rotation effect is recognised by its parameter name, and every other name is
            // divided by 100. For example, Rotation -90 gives π/2, and HorizontalShift 50 gives
            // 0.5. If _orientationRotation is null, any non-null name takes the divide path.
            if (_orientationRotation?.ParamName != paramName)
                return value / 100d;
            else
                return -value * Math.PI / 180d;
        }

        /// <summary>
        /// Инициализация модели.
        /// </summary>
        private void Init()
        {
            var setOrientationModeEvent = _eventAggregator.GetEvent<SetOrientationModeChanged>();
            // This subscription is made once for the model's lifetime and holds only a weak
            // reference to the handler.
            setOrientationModeEvent.Subscribe(OnSetOrientationModeChanged, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Инициализация кисти.
        /// </summary>
        private void InitBrush()
        {
            // The flag is set before any effect is read, so it stays true even if a read below
            // throws.
            _isInited = true;

            // This reads all four effect values, so the mode-change event must have found all four
            // effects by name.
            double hShift = FromMipl(_horizontalShift.Value, _horizontalShift.ParamName);
            double vShift = FromMipl(_verticalShift.Value, _verticalShift.ParamName);
            double blend = FromMipl(_orientationBlend.Value, _orientationBlend.ParamName);
            double angle = FromMipl(_orientationRotation.Value, _orientationRotation.ParamName);

            // If any one value is out of range, all four are clamped. For example, a stored
            // horizontal shift of 150 gives 1.5, which is clamped to 1.0 and written back as 100.
            if (!IsEffectsValuesValid(hShift, vShift, blend, angle))
            {
                hShift = Math.Min(Math.Max(0, hShift), 1.0);
                vShift = Math.Min(Math.Max(0, vShift), 1.0);
                blend = Math.Min(Math.Max(0, blend), 2.0);
                angle = Math.Min(Math.Max(-Math.PI, angle), Math.PI);

                try
                {
                    // The clamped values are written back only when the filter service exists. The
                    // view still receives the clamped values below, and a cancelled write is
                    // ignored.
                    if (_imageDocument?.FiltersService != null)
                        _imageDocument.FiltersService.UpdateEffects(_imageDocument,
                            _filter.Name, TranslatorExtension.Translate("Orientation changed"),
                            GetEffectsList(hShift, vShift, blend, angle));
                }
                catch (OperationCanceledException)
                {

                }
            }

            // Sends the filter name to the view before the values.
            FilterNameChanged?.Invoke(_filter.Name);
            
            /// UG-7378 
            if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
            {
                // Values read from storage are mapped back through the Invert transform to the
                // view's untransformed space.
                angle = FlipRotateHelper.InvertFlipRotateTransformAngle(angle, _imageDocument.FlipRotateImageManager.FlipRotateInfo);
                var transformPoint = FlipRotateHelper.InvertFlipRotateTransformPoint(new System.Windows.Point(hShift, vShift), _imageDocument?.FlipRotateImageManager.FlipRotateInfo);
                hShift = transformPoint.X;
                vShift = transformPoint.Y;
            }

            
            // The view receives the shifts as 0..1, the blend as 0..2, and the angle in radians.
            OrientationFromCoreSet?.Invoke(hShift, vShift, blend, angle);
        }

        /// <summary>
        /// Проверка значений эффектов на корректность.
        /// </summary>
        /// <param name="hShift">Горизонтальное смещение.</param>
        /// <param name="vShift">Вертикальное смещение.</param>
        /// <param name="blend">Смешивание.</param>
        /// <param name="angle">Угол.</param>
        /// <returns>True - корректные.</returns>
        private bool IsEffectsValuesValid(double hShift, double vShift, double blend, double angle)
        {
            // All bounds are inclusive, and the angle bounds are in radians, from -π to π.
            bool isHShiftValid = hShift >= 0 && hShift <= 1;
            bool isVShiftValid = vShift >= 0 && vShift <= 1;
            bool isBlendValid = blend >= 0 && blend <= 2;
            bool isAngleValid = angle >= -Math.PI && angle <= Math.PI;

            return isHShiftValid && isVShiftValid && isBlendValid && isAngleValid;
        }

        /// <summary>
        /// Обработчик на выбор нового слоя.
        /// </summary>
        /// <param name="layout">Новый слой.</param>
        private void OnCurrentLayoutChanged(ILayout layout)
        {
            // Choosing another layer leaves this mode and navigates to the Filters module.
            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Filters);
        }

        /// <summary>
        /// Обработчик на обновление эффектов.
        /// </summary>
        /// <param name="parameters">Параметры обновления эффекта.</param>
        private void OnEffectUpdated(EffectUpdatedParameters parameters)
        {
            // Only updates for the current layer and current filter are handled. While
            // _currentLayer is null, the comparison is against null.
            bool flag = parameters.LayerID == _currentLayer?.ID;

            if (flag)
            {
                flag &= parameters.FilterID == _filter?.ID;

                if (flag)
                {
                    // Each branch matches the updated effect by parameter name, and each else
                    // belongs to the inner flip/rotate check. Under a flip/rotate, the helper gets
                    // both shift handlers, which may be null, and decides which one receives the
                    // value.
                    if (_horizontalShift != null && parameters.UpdatedEffect.ParamName == _horizontalShift.ParamName)
                        if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                            FlipRotateHelper.InvertFlipRotateTransformX(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName),
                               _imageDocument?.FlipRotateImageManager?.FlipRotateInfo, HorShiftFromCoreSet, VertShiftFromCoreSet); // UG-7378 
                        else
                            HorShiftFromCoreSet?.Invoke(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName));


                    // The vertical shift is handled the same way as the horizontal one, through
                    // the helper's Y variant.
                    if (_verticalShift != null && parameters.UpdatedEffect.ParamName == _verticalShift.ParamName)
                        if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                            FlipRotateHelper.InvertFlipRotateTransformY(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName),
                                _imageDocument?.FlipRotateImageManager?.FlipRotateInfo, HorShiftFromCoreSet, VertShiftFromCoreSet); // UG-7378 
                        else
                            VertShiftFromCoreSet?.Invoke(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName));
                    
                    // Blend is sent to the view without any flip/rotate mapping.
                    if (_orientationBlend != null && parameters.UpdatedEffect.ParamName == _orientationBlend.ParamName)
                        BlendFromCoreSet?.Invoke(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName));

                    if (_orientationRotation != null && parameters.UpdatedEffect.ParamName == _orientationRotation.ParamName)
                        if (FlipRotateHelper.CheckForFlipRotate(_imageDocument?.FlipRotateImageManager?.FlipRotateInfo))
                        {
                            // The stored angle is first converted to radians and then inverted
                            // through the flip/rotate transform before the view gets it.
                            var value = FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName);
                            var flipRotate = _imageDocument?.FlipRotateImageManager?.FlipRotateInfo;
                            value = FlipRotateHelper.InvertFlipRotateTransformAngle(value, flipRotate);
                            RotationFromCoreSet?.Invoke(value); 
                        }
                        else
                            RotationFromCoreSet?.Invoke(FromMipl(parameters.UpdatedEffect.Value, parameters.UpdatedEffect.ParamName));
                }
            }
        }

        /// <summary>
        /// Проверка параметров масштаба или документа на null.
        /// </summary>
        /// <param name="imageVary">Параметры масштаба.</param>
        /// <returns>True - параметры или документ отсутствуют.</returns>
        private bool IsImageVaryOrDocumentNull(ImageVary imageVary)
        {
            return imageVary == null || _imageDocument == null;
        }

        /// <summary>
        /// Обработчик на обновление размеров изображения.
        /// </summary>
        /// <param name="imageVary">Параметры обновления размера.</param>
        private void OnImageCurrentChanged(ImageVary imageVary)
        {
            if (IsImageVaryOrDocumentNull(imageVary))
                return;

            // A zoom result is accepted only if its processed rectangle equals the currently
            // visible one. The rectangle is stored so that part updates can be matched to it.
            if (_imageDocument.ImageStorage.ImageState.GetVisibleImageRect() == imageVary.ProcessedRect)
            {
                _currentImageRect = imageVary.ProcessedRect;
                RaiseImageCurrentChanged(imageVary);
            }
        }

        /// <summary>
        /// Проверка, что обновлённая область лежит внутри области изображения.
        /// </summary>
        /// <param name="partSize">Размер области.</param>
        /// <param name="updateRect">Обновлённый размер.</param>
        /// <returns>True - прошедшие проверку.</returns>
        private bool IsSizeAndRectangleValid(System.Drawing.Size partSize, Rectangle updateRect)
        {
            // The update rectangle must lie inside the zoomed image. For example, with a width of
            // 800, Left 700 and Width 200 reach 900, so the rectangle is rejected.
            return partSize.Width >= updateRect.Left + updateRect.Width &&
                   partSize.Height >= updateRect.Top + updateRect.Height &&
                   updateRect.Left >= 0 &&
                   updateRect.Top >= 0;
        }

        /// <summary>
        /// Обработчик на обновление размера области изображении.
        /// </summary>
        /// <param name="imageVary">Параметры обновления размера.</param>
        private void OnImageCurrentPartChanged(ImageVary imageVary)
        {
            // The document and the zoom parameters are checked before they are read.
            if (IsImageVaryOrDocumentNull(imageVary))
                return;

            // The size is read after the null check, because it goes through _imageDocument.
            var partSize = _imageDocument.ImageStorage.ImageState.GetZoomImageSize();
            var updateRect = imageVary.UpdateRect;

            if (!IsSizeAndRectangleValid(partSize, updateRect))
                return;

            // Part updates are forwarded only if they belong to the last accepted zoom rectangle;
            // updates for any other rectangle are dropped.
            if (_currentImageRect == imageVary.ProcessedRect)
                PartImageCurrentChanged?.Invoke(imageVary);
        }

        /// <summary>
        /// Обработчик на обновление кисти.
        /// </summary>
        /// <param name="filterId">Идентификатор фильтра.</param>
        private void OnReinitBrush(uint filterId)
        {
            // Only the current filter is reinitialised, and _filter must already be set.
            if (filterId == _filter.ID)
                ReinitBrush();
        }

        /// <summary>
        /// Обработчик на выбор нового уровня settings.
        /// </summary>
        /// <param name="layerFilter">Новый слой и фильтр.</param>
        private void OnSetOrientationModeChanged(SetOrientationModeChangedParameters layerFilter)
        {
            // The layer and filter are replaced before the effects are looked up, so later event
            // filtering uses the new IDs.
            _currentLayer = layerFilter.Layer;
            _filter = layerFilter.Filter;

            // Effects are found by fixed parameter names. A missing name gives null, and if a name
            // appears twice, the first match is used.
            _orientationBlend = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "Blend");
            _orientationRotation = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "Rotation");
            _verticalShift = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "VerticalShift");
            _horizontalShift = _filter.Effects.FirstOrDefault(effect => effect.ParamName == "HorizontalShift");

            // The view receives the new filter's values immediately.
            InitBrush();
        }

        /// <summary>
        /// Вызывает событие изменения масштаба изображения.
        /// </summary>
        /// <param name="imageVary">Параметры масштаба.</param>
        private void RaiseImageCurrentChanged(ImageVary imageVary)
        {
            ImageCurrentChanged?.Invoke(imageVary);
        }

        /// <summary>
        /// Вызывает событие изменения размера изображения.
        /// </summary>
        private void RaiseImageSizeChanged()
        {
            // No event is raised without a document, although the size field is still kept.
            if (_imageDocument != null)
                ImageSizeChanged?.Invoke(_imagesGridSize);
        }

        /// <summary>
        /// Переинициализация кисти.
        /// </summary>
        private void ReinitBrush()
        {
            // The flag is cleared before InitBrush rereads and sends the values.
            CleanBrush();
            InitBrush();
        }

        /// <summary>
        /// Привести в MIPL-параметр.
        /// </summary>
        /// <param name="value">Значение.</param>
        /// <param name="isAngle">Является ли углом? True - да.</param>
        /// <returns>Преведённое значение.</returns>
        private double ToMipl(double value, bool isAngle)
        {
            // Non-angles are multiplied by 100, so a blend of 1.5 gives 150. An angle of π/4 gives
            // -45; FromMipl reverses both conversions.
            if (!isAngle)
                return value * 100d;
            else
                return -value * 180d / Math.PI;
        }
        #endregion
    }
}
