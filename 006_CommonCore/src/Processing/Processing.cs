/*
 * Wraps one image-processing engine (ProcessorWrapper) behind the IProcessingExtended surface:
 * layers, effects, masks, brushes, transforms, previews and export. Most members simply forward to
 * ProcessorWrapper through the null-conditional operator. Once Dispose has set it to null, those
 * calls do nothing or return null, false, 0 or -1. Rendering goes through Render, which runs the
 * engine, then adds the original image, a histogram and a mask as the RenderSetting flags ask,
 * raising RenderStarted and RenderFinished around it. Queued work goes to a RenderQueueProcessing
 * built in Init, whose stop and failure events are passed on as ProcessingStopped and
 * OperationFailed. Brush and mask calls share one current brush controller, and volatile flags let
 * AbortProcessing, DisableRender and Dispose cut a running render short between its stages.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Images.Base;
using Common.Core.Interfaces;
using IProcessingSettings = Common.Infrastructure.Interfaces.IProcessingSettings;
using Common.Core.MiplModels;
using Common.Core.Models;
using Common.Core.Operations;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Models;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;
using Priority_Queue;
using Unity;
using Point = System.Windows.Point;
using Size = System.Drawing.Size;

namespace Common.Core.Processing
{
    /// <summary>
    /// Base processing model; subclasses can override Render, Dispose(bool) and the clone-and-stamp
    /// members, which do nothing or return null at this level.
    /// </summary>
    public class Processing : IProcessingExtended
    {
        #region Public Fields

        /// <summary>
        /// Fires when render operation started.
        /// </summary>
        public Action<IRenderSetting> RenderStarted { get; set; }

        /// <summary>
        /// Fires when render operation finished.
        /// </summary>
        public Action<IRenderResult> RenderFinished { get; set; }

        /// <summary>
        /// Fires when queue is empty and isn't processing more.
        /// </summary>
        public Action<IProcessing> ProcessingStopped { get; set; }

        /// <summary>
        /// Fires when operation fails by some reason.
        /// </summary>
        public Action<IPropagateExceptionEventArgs<IDisposable>> OperationFailed { get; set; }

        #endregion Public Fields

        #region Public Properties

        /// <summary>
        /// Assigned a new value in Init, so each instance gets its own identifier at construction.
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Set to true only by OnQueueStopped and never reset in this class.
        /// </summary>
        public bool IsProcessingStopped { get; private set; }

        /// <summary>
        /// Fixed at construction; it sets _isLowResolution, hides failures for ShowImageBar
        /// instances and enables the one-time preview bitmap creation in Render.
        /// </summary>
        public ProcessingTypeEnum ProcessingType { get; }

        #endregion Public Properties

        #region Protected Properties

        /// <summary>
        /// Created in Init and set to null in Dispose(bool); this is why nearly every forwarder
        /// uses the null-conditional operator.
        /// </summary>
        protected ProcessorWrapper ProcessorWrapper { get; private set; }

        #endregion Protected Properties

        #region Priavte Fields

        /// <summary>
        /// Used only by the ExportImage overloads to write the produced images.
        /// </summary>
        private readonly IImageWriterWrapper _imageWriter;
        /// <summary>
        /// Read by ChangeCanvasSize to get the size of a layer's image file on disk.
        /// </summary>
        private readonly IExifLoader _exifLoader;
        /// <summary>
        /// The single current brush controller; its IdLayer decides whether mask operations reuse
        /// it or make a temporary one, and whether a mask may be rendered at all.
        /// </summary>
        private BrushControllerWrapper _brushController;
        /// <summary>
        /// Created in Init and set to null on Dispose, after which enqueue calls are ignored.
        /// </summary>
        private RenderQueueProcessing _queueProcessing;
        /// <summary>
        /// Kept from the constructor and cleared on Dispose.
        /// </summary>
        private IProcessingSettings _processingSettings;
        /// <summary>
        /// Layer whose mask Render attaches; 0 means no mask layer, and the mask helpers then
        /// return null.
        /// </summary>
        private uint _idRenderMaskLayout;
        /// <summary>
        /// The initial true is replaced in Init: it stays true only for SurfaceML processing; every
        /// ImageVary built here gets this value.
        /// </summary>
        private bool _isLowResolution = true;
        /// <summary>
        /// Lets a Preview instance build bitmaps eagerly on its first successful render only.
        /// </summary>
        protected bool _firstRenderFitToScreen = true;
        /// <summary>
        /// When true, Render attaches the mask of _idRenderMaskLayout to the result image.
        /// </summary>
        protected bool _isRenderMask;
        /// <summary>
        /// Volatile so a disposal that happens during a render is seen at the next stage check in
        /// Render.
        /// </summary>
        protected volatile bool _disposed;
        /// <summary>
        /// Set from the render settings when Render starts and cleared once the main image exists;
        /// reported by GetCanAbortRendering.
        /// </summary>
        protected volatile bool _canAbortRendering;
        /// <summary>
        /// Set by AbortProcessing and cleared at the start of each Render; Render checks it between
        /// stages and returns null when it is set.
        /// </summary>
        protected volatile bool _isRenderAborted;
        /// <summary>
        /// While true, Render returns null at once; set by DisableRender and cleared by
        /// ResumeRender.
        /// </summary>
        private volatile bool _isRenderDisabled;
        /// <summary>
        /// Builds the histogram generator in Render; set to null on Dispose.
        /// </summary>
        private IHistogramGeneratorFactory _histogramGeneratorFactory;

        #endregion Priavte Fields

        #region ctors
        /// <summary>
        /// The default constructor.
        /// </summary>
        /// <param name="processingType">Processing type from IProcessingFactory method parameters</param>
        /// <param name="processingSettings">IProcessingSettings shared across new processors as they are created.</param>
        /// <exception cref="ArgumentNullException">ProcessingSettings must be set.</exception>
        public Processing(ProcessingTypeEnum processingType, IProcessingSettings processingSettings)
        {
            // Checked before any service is resolved, so a null settings argument fails before
            // anything is built.
            _processingSettings = processingSettings.OrThrowIfNull(nameof(processingSettings));
            ProcessingType = processingType;
            // All services come from the application container, so each of these interfaces must
            // be registered before any Processing is created.
            _imageWriter = ApplicationEnvironment.IOContainer.Instance.Resolve<IImageWriterWrapper>();
            _exifLoader = ApplicationEnvironment.IOContainer.Instance.Resolve<IExifLoader>();
#pragma warning disable CS0612
            var miplResultFactory = ApplicationEnvironment.IOContainer.Instance.Resolve<IResultFactory>();
#pragma warning restore CS0612
            var miplHelper = ApplicationEnvironment.IOContainer.Instance.Resolve<IConvertImageHelper>();
            _histogramGeneratorFactory = ApplicationEnvironment.IOContainer.Instance.Resolve<IHistogramGeneratorFactory>();
            // Init creates ProcessorWrapper, so the second constructor can attach its processor
            // only after this constructor has run.
            Init(miplResultFactory, miplHelper);
        }

        /// <summary>
        /// Second constructor for an already opened MiplImageProcessor.
        /// </summary>
        /// <param name="miplProcessor">The opened MiplImageProcessor.</param>
        /// <param name="processingType">What are we processing?</param>
        /// <param name="processingSettings">What are we using for settings?</param>
        public Processing(MiplImageProcessor miplProcessor, ProcessingTypeEnum processingType, IProcessingSettings processingSettings)
            : this(processingType, processingSettings)
        {
            // Connect the miplProcessor to the ProcessorWrapper.
            SetMiplImageProcessor(miplProcessor);
        }

        #endregion
        #region Public Methods

        public MiplImageProcessor CopyMiplImageProcessor()
        {
            // Returns null once the instance is disposed.
            return ProcessorWrapper?.GetCopyImageProcessor();
        }

        public MiplImageProcessor CopyMiplImageProcessorForPreview(List<string> noRenderEffectsNames)
        {
            return ProcessorWrapper?.GetCopyProcessorForPreview(noRenderEffectsNames);
        }

        public CopyProcessorData GetLooksProcessor(Size looksPreviewsFitSize)
        {
            // Returns null once the instance is disposed.
            return ProcessorWrapper?.GetLooksProcessor(looksPreviewsFitSize);
        }

        /// <summary>
        /// Call this if you reuse ProcessorWrapper and have a new MiplImageProcessor for it.
        /// </summary>
        /// <param name="processor">The new MiplImageProcessor.</param>
        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            // Hands a new engine processor to the existing wrapper, so queue, brush and event
            // wiring stay as they are.
            ProcessorWrapper?.SetMiplProcessor(processor);
        }

        public void SetRenderMask(uint idLayout, bool isRenderMask)
        {
            // Both values are read only by Render and the mask helpers; setting them does not
            // start a render.
            _idRenderMaskLayout = idLayout;
            _isRenderMask = isRenderMask;
        }

        public List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
        {
            // Null after disposal; callers must handle a null list.
            return ProcessorWrapper?.GetEffectParameters(idLayer, idEffect);
        }

        public List<IMiplParameter> GetSuggestedParameters(uint idLayer, uint idEffect)
        {
            // Null after disposal, as with GetEffectParameters.
            return ProcessorWrapper?.GetSuggestedParameters(idLayer, idEffect);
        }

        /// <summary>
        /// Set multiple parameters for the effect
        /// </summary>
        /// <param name="adjustmentLayerId"></param>
        /// <param name="effectId"></param>
        /// <param name="parameters"></param>
        public void SetParameterOptionalData(uint adjustmentLayerId, uint effectId, Dictionary<string, object> parameters)
        {
            // Unlike most forwarders, this overload dereferences ProcessorWrapper directly, so it
            // is valid only before Dispose.
            ProcessorWrapper.SetParameterOptionalData(adjustmentLayerId, effectId, parameters);
        }

        public float GetAutoHorizonAngle()
        {
            // Also dereferences ProcessorWrapper directly; callable only before disposal.
            return  ProcessorWrapper.GetAutoHorizonAngle();
        }

        public Rect GetAutoCropRect(float aspectX, float aspectY)
        {
            // Also dereferences ProcessorWrapper directly; callable only before disposal.
            return ProcessorWrapper.GetAutoCropRect(aspectX, aspectY);
        }

        public void SetEffectParameter(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            // Sets a single named float parameter; ignored after disposal.
            ProcessorWrapper?.SetParameterValue(idLayer, idEffect, nameParameter, value);
        }

        public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            ProcessorWrapper?.SetParameterOptionalData(idLayer, idEffect, nameParameter, optionalData);
        }

        public void SetEffectContext(Dictionary<uint, IMiplImage> pairs)
        {
            // Maps ids to images for effects; ignored after disposal.
            ProcessorWrapper?.SetEffectContext(pairs);
        }

        public void AddAdjustmentLayer(uint idLayer)
        {
            ProcessorWrapper?.AddAdjustmentLayer(idLayer);
        }

        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
        {
            // Places the new adjustment layer after the layer with id insertAfterId instead of
            // using the default position.
            ProcessorWrapper?.AddAdjustmentLayer(idLayer, insertAfterId);
        }

        public void AddImageLayer(IMiplImage miplImage, uint idLayer)
        {
            ProcessorWrapper?.AddImageLayer(miplImage, idLayer);
        }

        public void SetImageAsOriginal(MiplImageData miplImageData)
        {
            // Hands the given image data to the engine as its original image.
            ProcessorWrapper?.SetImageAsOriginal(miplImageData);
        }

        public void AddImageLayer(IMiplImage miplImage, uint idLayer, AddLayerParameters parameters)
        {
            ProcessorWrapper?.AddImageLayer(miplImage, idLayer, parameters);
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            // The ignoreRotation flag is passed through unchanged.
            ProcessorWrapper?.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
        }

        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
        {
            // Adds the filter as the first child of the parent, while AddFilterLayer calls a
            // different wrapper method for the same pair of ids.
            ProcessorWrapper?.AddFilterLayerFirstChild(idParentLayer, idLayer);
        }

        public void AddFilterLayer(uint idParentLayer, uint idLayer)
        {
            ProcessorWrapper?.AddFilterLayer(idParentLayer, idLayer);
        }

        public void RemoveLayer(uint idLayer)
        {
            ProcessorWrapper?.RemoveLayer(idLayer);
        }

        public void RemoveAllAboveLayer(uint idLayer)
        {
            // Passes only the pivot layer id; the wrapper removes the layers above it.
            ProcessorWrapper?.RemoveAllAboveLayer(idLayer);
        }

        public void RemoveFilter(uint idFilter)
        {
            ProcessorWrapper?.RemoveFilter(idFilter);
        }

        public void RemoveEffect(uint layoutID, uint effectID)
        {
            // Takes both the layer and the effect id.
            ProcessorWrapper?.RemoveEffect(layoutID, effectID);
        }

        public void MoveFilter(uint idFilter, uint idMovedOver)
        {
            ProcessorWrapper?.MoveFilter(idFilter, idMovedOver);

        }

        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            ProcessorWrapper?.MoveLayer(idLayer, idMovedOver);
        }

        public int GetLayerPosition(uint idLayer)
        {
            // -1 after disposal, so callers can tell that from a real position.
            return ProcessorWrapper?.GetLayerPosition(idLayer) ?? -1;
        }

        public void ResetFilterParameters(uint idFilter)
        {
            // Resets the parameters of the given filter to their default values.
            ProcessorWrapper?.ResetParametersValues(idFilter);
        }

        public void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            // Attaches the named effect, with its image, to the layer.
            ProcessorWrapper?.AddEffect(image, idLayer, idEffect, nameEffect);
        }

        public IMiplImage GetLayerMiplImage(uint idLayer)
        {
            // Null after disposal.
            return ProcessorWrapper?.GetLayerMiplImage(idLayer);
        }

        public void SetCropDescription(ICropAdjustment cropAdjustment)
        {
            // A null adjustment is passed on as null, clearing the crop, instead of building an
            // empty description.
            if (cropAdjustment == null)
            {
                ProcessorWrapper?.SetCropDescription(null);
                return;
            }

            // Copies angle, location and size into the wrapper's crop structure; the angle is
            // converted to float for it.
            var miplData = new CropSettingWrapper();
            miplData.CropAngle = (float)cropAdjustment.CropAngle;
            miplData.CropLocation = cropAdjustment.CropLocation;
            miplData.CropSize = cropAdjustment.CropSize;

            ProcessorWrapper?.SetCropDescription(miplData);
        }

        public void CreateMiplBrushController(uint idLayer)
        {
            // The returned controller becomes the one all brush, gradient and mask calls use; it
            // is null when the instance is disposed.
            _brushController = ProcessorWrapper?.CreateBrushController(idLayer);
        }

        public void CreateMiplBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            _brushController = ProcessorWrapper?.CreateBrushController(idLayer, settings);
        }

        public Rectangle GetUpdateRect()
        {
            // Without a brush controller there is no painted region to report, so an empty
            // rectangle comes back.
            if (_brushController == null)
            {
                return Rectangle.Empty;
            }
            // Asks the engine for the region changed on the brush's layer; Empty also after
            // disposal.
            return ProcessorWrapper?.GetUpdateRect(_brushController.IdLayer)?? Rectangle.Empty;
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            // Each brush call below goes to the current controller and is silently skipped while
            // none exists.
            _brushController?.SetBrushSetting(brushSetting);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            // Applies mask settings through the current controller; skipped while there is none.
            _brushController?.SetMaskSetting(maskSetting);
        }

        public void ForceDensityFeatherApplying()
        {
            // Forces density and feather to be applied through the current controller; skipped
            // while there is none.
            _brushController?.ForceDensityFeatherApplying();
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            // Changes the brush mode of the current controller; skipped while there is none.
            _brushController?.SetBrushMode(brushMode);
        }

        public void StartBrush()
        {
            // Starts a stroke on the current controller; skipped while there is none.
            _brushController?.StartStroke();
        }

        public void Stroke(List<Point> points)
        {
            // Passes the list of points to the current controller's Stroke in one call.
            _brushController?.Stroke(points);
        }

        public void FinishBrush()
        {
            // Ends the stroke on the current controller; skipped while there is none.
            _brushController?.FinishStroke();
        }

        public void CancelBrush()
        {
            // Cancels the stroke on the current controller; skipped while there is none.
            _brushController?.CancelStroke();
        }

        public void Stroke(Point point)
        {
            // Single-point form of Stroke, used the same way.
            _brushController?.Stroke(point);
        }

        public void ResetBrush()
        {
            // Disposes the controller and clears the field, so later brush calls do nothing until
            // a controller is created again.
            _brushController?.Dispose();
            _brushController = null;
        }

        public void ClearMask(uint layerID)
        {
            // Reuses the current controller when it belongs to layerID; otherwise a temporary
            // controller is created. For example, with the current controller on layer 5,
            // ClearMask(7) clears layer 7 through a new controller and leaves the one for layer 5
            // untouched.
            var brush = _brushController;
            // When the current controller is reused, this call also finishes its open stroke
            // before the mask is cleared.
            var createNew = IsNeedCreateNewBrushController(layerID);

            if (createNew)
            {
                brush = ProcessorWrapper?.CreateBrushController(layerID);
            }

            brush?.ClearMask();

            // Only a temporary controller is disposed; the current one stays alive for further
            // painting.
            if (createNew)
            {
                brush?.Dispose();
            }
        }

        public void FillMask(uint layerID)
        {
            // Same reuse-or-temporary pattern as ClearMask, filling the mask instead of clearing
            // it.
            var brush = _brushController;
            var createNew = IsNeedCreateNewBrushController(layerID);

            if (createNew)
            {
                brush = ProcessorWrapper?.CreateBrushController(layerID);
            }

            brush?.FillMask();

            if (createNew)
            {
                brush?.Dispose();
            }
        }

        public void CreateMaskWithSize(uint layerID, float value)
        {
            // The meaning of the value is left to the wrapper; this call does not touch the brush
            // controller.
            ProcessorWrapper?.CreateMaskWithSize(layerID, value);
        }

        public void RemoveMask(uint layerID)
        {
            ProcessorWrapper?.RemoveMask(layerID);
        }

        public List<byte> GetMask(uint layerID)
        {
            // Returns the mask as a byte list; null after disposal.
            return ProcessorWrapper?.GetMask(layerID);
        }

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint layerID)
        {
            // Returns the wrapper's empty-mask parameters for the layer; null after disposal.
            return ProcessorWrapper?.GetMaskEmptyParameters(layerID);
        }

        public void SetMask(uint layerID, List<byte> compressedMask)
        {
            // If the current controller belongs to this layer, its settings are kept and the
            // controller is disposed before the mask is replaced. A new controller with the same
            // settings is then created, so painting continues on the new mask with the same brush.
            var recreateBrush = false;
            BrushSettingWrapper brushSetting = null;


            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController?.GetBrushSetting();
                ResetBrush();
                recreateBrush = true;
            }

            // Controllers for other layers are left alone, since their masks are not affected.
            ProcessorWrapper?.SetMask(layerID, compressedMask);
            if (recreateBrush)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            // Applied through the current controller only, so a gradient needs a prior
            // CreateMiplBrushController for the target layer.
            _brushController?.ApplyLinearGradient(setting, isPreview);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            // Same as the linear form: skipped while no controller exists.
            _brushController?.ApplyRadialGradient(setting, isPreview);
        }

        public void SetBrushImageOrientation(ImageOrientationEnum imageOrientation)
        {
            // Sets the image orientation on the current controller; skipped while there is none.
            _brushController?.SetBrushImageOrientation(imageOrientation);
        }

        public void InvertMask(uint layerID)
        {
            var createNew = IsNeedCreateNewBrushController(layerID);
            // Same reuse-or-temporary choice as ClearMask, written as a conditional expression.
            var brush = createNew ? ProcessorWrapper?.CreateBrushController(layerID) : _brushController;

            brush?.InvertMask();

            if (createNew)
            {
                // Disposes only the controller made for this call.
                brush?.Dispose();
            }
        }

        public void PasteMask(uint layerID)
        {
            // Same save, dispose and recreate order as SetMask, so a controller on the target
            // layer is rebuilt after the paste.
            var recreateBrush = false;
            BrushSettingWrapper brushSetting = null;
            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController.GetBrushSetting();
                ResetBrush();
                recreateBrush = true;
            }

            ProcessorWrapper?.PasteMask(layerID);
            if (recreateBrush)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        public void CopyMask(uint layerID)
        {
            // Copying reads the mask without changing it, so the brush controller is not reset
            // here.
            ProcessorWrapper?.CopyMask(layerID);
        }

        public bool IsLayerEnabled(uint idLayer)
        {
            // The layer queries below all report false after disposal.
            return ProcessorWrapper?.IsLayerEnabled(idLayer) ?? false;
        }

        public bool IsLayerNeedBlend(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerNeedBlend(idLayer) ?? false;
        }

        public bool IsLayerHasSky(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasSky(idLayer) ?? false;
        }

        public bool IsLayerHasSkin(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasSkin(idLayer) ?? false;
        }

        public bool IsLayerHasPortrait(uint idLayer)
        {
            return ProcessorWrapper?.IsLayerHasPortrait(idLayer) ?? false;
        }

        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            ProcessorWrapper?.SetLayerEnabled(idLayer, enabled);
        }

        public uint GetLayerLevel(uint idLayer)
        {
            // Level 0 after disposal.
            return ProcessorWrapper?.GetLayerLevel(idLayer) ?? 0;
        }

        public float GetLayerOpacity(uint idLayer)
        {
            // Opacity 0 after disposal, the same value a hidden layer reports.
            return ProcessorWrapper?.GetLayerOpacity(idLayer) ?? 0;
        }

        public void SetBlendMode(uint layerID, MiplBlendMode blendMode)
        {
            ProcessorWrapper?.SetBlendMode(layerID, blendMode);
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
        {
            ProcessorWrapper?.SetImageOrientation(imageOrientationEnum);
        }

        public void ClearCache()
        {
            // Clears the wrapper's cached results.
            ProcessorWrapper?.FullClear();
        }

        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings, FlipRotateInfo flipRotateInfo)
        {
            // Null after disposal, in which case the next step is skipped and null is returned.
            var transformData = ProcessorWrapper?.PrepareTransform(layerID, foregroundSettings, backgroundSettings);
            // Only the background image is flipped and rotated with flipRotateInfo; the foreground
            // part is returned as the wrapper made it.
            transformData?.Background.SetResult(FlipRotateHelper.ApplyFlipRotateTransform(transformData.Background.GetData(), flipRotateInfo));
            return transformData;
        }

        public void SetTransformMatrix(uint layerID, AffineTransformWrapper affineTransform)
        {
            ProcessorWrapper?.SetTransformMatrix(layerID, affineTransform);
            // Every matrix change is followed by a full clear of the wrapper.
            ProcessorWrapper?.FullClear();
        }

        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
        {
            // Null both after disposal and when the wrapper returns no matrix.
            return ProcessorWrapper?.GetTransformMatrix(layerID, matrixForDoc);
        }

        public void ShowMaskLayerInResult(uint layerID)
        {
            // Asks the wrapper to show this layer's mask in the result.
            ProcessorWrapper?.SetShowMaskLayer(layerID);
        }

        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            ProcessorWrapper?.SetLayerOpacity(idLayer, opacity);
        }

        public void SetFiltersAmount(uint idLayer, float amount)
        {
            ProcessorWrapper?.SetFiltersAmount(idLayer, amount);
        }

        public BitmapSource GetMaskThumbnail(uint idLayer, FlipRotateInfo flipRotateInfo)
        {
            // Null after disposal or when the wrapper has no thumbnail data; no transform is tried
            // then.
            var bmp = ProcessorWrapper?.GetMaskThumbnailData(idLayer);
            if (bmp == null)
            {
                return null;
            }

            bmp = FlipRotateHelper.ApplyFlipRotateTransform(bmp, flipRotateInfo);
            // A frozen BitmapSource is read-only and can be used from any thread, so the thumbnail
            // can be passed to UI code.
            if (bmp.CanFreeze)
            {
                bmp.Freeze();
            }

            return bmp;
        }

        public IMiplImage PrepareErase()
        {
            // The parameterless form leaves region, size and crop to the wrapper.
            return ProcessorWrapper?.PrepareErase();
        }

        public IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            return ProcessorWrapper?.PrepareErase(imageProcessingRect, imageResultSize, applyCrop);
        }

        public IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress = null)
        {
            // The progress delegate is optional and passed through as given.
            return ProcessorWrapper?.Erase(operateOnLayerID, method, progress);
        }

        public IMiplImage PrepareCloneAndStamp()
        {
            // Clone-and-stamp preparation, in the same two forms as PrepareErase.
            return ProcessorWrapper?.PrepareCloneAndStamp();
        }

        public IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            return ProcessorWrapper?.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
        }

        public IMiplMaskImage GetLuminosityMask()
        {
            // Null after disposal.
            return ProcessorWrapper?.GetLuminosityMask();
        }

        public void SetMask(uint layerID, IMiplMaskImage mask)
        {
            // Same save, dispose and recreate brush sequence as the compressed-mask overload of
            // SetMask.
            var recreateBrush = false;
            BrushSettingWrapper brushSetting = null;

            if (_brushController != null && _brushController.IdLayer == layerID)
            {
                brushSetting = _brushController?.GetBrushSetting();
                ResetBrush();
                recreateBrush = true;
            }

            ProcessorWrapper?.SetMask(layerID, mask);

            if (recreateBrush)
            {
                CreateMiplBrushController(layerID, brushSetting);
            }
        }

        #endregion

        #region Private Methods

        private void Init(IResultFactory resultFactory, IConvertImageHelper helper)
        {
            // Order matters: the queue gets a reference to this instance and its events are wired
            // before the wrapper exists, and the resolution flag comes last.
            Guid = Guid.NewGuid();
            _queueProcessing = new RenderQueueProcessing(this);
            _queueProcessing.QueueStopped += OnQueueStopped;
            _queueProcessing.OperationFailed += OnOperationFailed;

            ProcessorWrapper = new ProcessorWrapper(resultFactory, helper);

            // Only SurfaceML instances work in low resolution; all other processing types get
            // false.
            _isLowResolution = ProcessingType == ProcessingTypeEnum.SurfaceML;
        }

        private void OnOperationFailed(Exception error)
        {
            // Failures are dropped after disposal and for ShowImageBar instances; otherwise they
            // are wrapped with this instance as the model.
            if (!_disposed && ProcessingType != ProcessingTypeEnum.ShowImageBar)
            {
                OperationFailed?.Invoke(new PropagateProcessingExceptionEventArgs() { Exception = error, Model = this });
            }

        }

        #endregion
        #region Protected Methods

        /// <summary>
        /// Returns null when rendering is off or NoRenderImage is set, when an update-only render
        /// has nothing to update, when the engine fails, or when an abort or disposal is seen
        /// between stages. RenderStarted is raised before most of these checks, but RenderFinished
        /// is raised only when a full result is returned.
        /// </summary>
        public virtual IRenderResult Render(long operationID, RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.NoRenderImage) || _isRenderDisabled)
            {
                return null;
            }

            // The abort flag is cleared so that an AbortProcessing made before this render does
            // not cancel it.
            _canAbortRendering = renderSettings.GetIsRenderAbortable();
            _isRenderAborted = false;

            using (new MiplScopeProfiler("MiplRender"))
            {
                RaiseRenderStarted(renderSettings);

                var renderResult = new RenderResult(operationID, renderSettings.RenderLogger);
                renderResult.ProcessingType = ProcessingType;
                renderResult.ProcessingRender = renderSettings.ProcessingRender;

                var imageProcessorSettings = renderSettings.ImageProcessorSettings;

                // Mask-only renders skip image processing: the result has no GL image, only the
                // mask of the whole layer.
                if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.ImageMaskOnly))
                {
                    renderResult.ImageCurrent = new ImageVary(
                        imageProcessorSettings.ProcessingROI,
                        imageProcessorSettings.FinalRect,
                        renderSettings.FlipRotateInfo,
                        _isLowResolution) {ResultSize = renderSettings.ImageResultSize};

                    // Nothing left in this branch can be aborted, and the RenderMask flag is
                    // removed from the result because the mask is already attached.
                    _canAbortRendering = false;
                    renderResult.ProcessingRender &= ~ProcessingRenderEnum.RenderMask;

                    renderResult.ImageCurrent.GLImageMask = RenderGLMask();

                    renderResult.ImageCurrent.IsMaskRender = true;
                }
                else
                {
                    // Full renders get Rectangle.Empty here; update-only renders get the region
                    // the brush changed (see GetUpdateRect).
                    imageProcessorSettings.FinalRect = GetUpdateRect(renderSettings);

                    // An update-only render with an empty region returns null without processing.
                    if (!IsNeedRenderCheckUpdateRect(renderSettings))
                    {
                        return null;
                    }

                    // False also covers the case where the wrapper is gone.
                    if (!RenderImage(imageProcessorSettings) || _isRenderAborted || _disposed)
                    {
                        return null;
                    }

                    // Once the engine has finished, the render can no longer be aborted; the
                    // remaining steps only read results.
                    _canAbortRendering = false;

                    renderResult.ImageCurrent = GetRenderResultImage(
                        imageProcessorSettings.ProcessingROI,
                        imageProcessorSettings.FinalRect,
                        renderSettings.ImageResultSize,
                        renderSettings.FlipRotateInfo);
                }

                #region Continue rendering image and mask 

                // This check and the later ones let an abort or disposal stop the render between
                // stages.
                if (_isRenderAborted || _disposed)
                {
                    return null;
                }

                using (new MiplScopeProfiler("RenderOriginalImage"))
                {
                    // Render original image
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderOriginalImage))
                    {
                        // The original image uses ProcessingSize from the processor settings,
                        // while the current image uses ImageResultSize.
                        renderResult.ImageOriginal = RenderOriginalImage(
                            imageProcessorSettings.ProcessingROI,
                            imageProcessorSettings.ProcessingSize,
                            renderSettings.FlipRotateInfo);
                    }
                }

                if (_isRenderAborted || _disposed)
                {
                    return null;
                }

                using (new MiplScopeProfiler("RenderHistogram"))
                {
                    // Render histogram
                    if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.RenderHistogram))
                    {
                        // The generator is built from the engine's last result image.
                        renderResult.HistogramGenerator = CreateHistogramGenerator();
                    }
                }

                if (_isRenderAborted || _disposed)
                {
                    return null;
                }

                // Render mask
                if (_isRenderMask)
                {
                    using (new MiplScopeProfiler("RenderMask"))
                    {
                        renderResult.ProcessingRender &= ~ProcessingRenderEnum.RenderMask;
                        renderResult.ImageCurrent.GLImageMask = RenderGLMask(
                            imageProcessorSettings.ProcessingROI,
                            imageProcessorSettings.FinalRect);

                        renderResult.ImageCurrent.IsMaskRender = true;
                    }
                }

                // Happens once per instance: the flag is cleared after the first successful
                // Preview render.
                if (ProcessingType == ProcessingTypeEnum.Preview && _firstRenderFitToScreen)
                {
                    using (new MiplScopeProfiler("RenderBitmapSourceForFitToScreen"))
                    {
                        renderResult.ImageCurrent?.CreateBitmap();
                        renderResult.ImageOriginal?.CreateBitmap();
                        _firstRenderFitToScreen = false;
                    }
                }

                #endregion

                using (new MiplScopeProfiler("RaiseRenderFinished"))
                {
                    // Raised only here, so every render that ends early returns null without
                    // notifying RenderFinished subscribers.
                    RaiseRenderFinished(renderResult);
                }

                return renderResult;
            }
        }

        /// <summary>
        /// Without the UpdateOnly flag this returns Empty. With it, the brush region is used, and
        /// an empty one returns at once. The region is refined with the ROI and size only when
        /// UpdateOnly is the only flag and a controller exists. For example, UpdateOnly combined
        /// with RenderHistogram returns the brush region unrefined.
        /// </summary>
        protected Rectangle GetUpdateRect(RenderSetting renderSettings)
        {
            Rectangle updateRect = Rectangle.Empty;

            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.UpdateOnly))
            {
                updateRect = GetUpdateRect();
                if (updateRect == Rectangle.Empty)
                {
                    return updateRect;
                }
            }

            if (_brushController != null && renderSettings.ProcessingRender == ProcessingRenderEnum.UpdateOnly)
            {
                updateRect = ProcessorWrapper?.GetUpdatedRect(
                        _brushController.IdLayer,
                        updateRect,
                        renderSettings.ImageProcessorSettings.ProcessingROI,
                        renderSettings.ImageProcessorSettings.ProcessingSize)
                        ?? Rectangle.Empty;
            }

            return updateRect;
        }

        /// <summary>
        /// False only when UpdateOnly is set and FinalRect is empty; every full render passes.
        /// </summary>
        protected bool IsNeedRenderCheckUpdateRect(RenderSetting renderSettings)
        {
            if (renderSettings.ProcessingRender.HasFlag(ProcessingRenderEnum.UpdateOnly) &&
                renderSettings.ImageProcessorSettings.FinalRect == Rectangle.Empty)
            {
                return false;
            }

            return true;
        }

        public void EnqueueOperations(IEnumerable<ProcessingOperation> operations)
        {
            // Ignored after disposal, since the queue is null then.
            _queueProcessing?.Enqueue(operations);
        }

        #endregion

        #region Internal Methods

        internal void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            // Binds an already opened engine processor; called by the second constructor.
            ProcessorWrapper?.SetMiplImageProcessor(processor);
        }

        #endregion
        #region Public Methods

        public void EnqueueOperation(ProcessingOperation operation)
        {
            // Ignored after disposal.
            _queueProcessing?.Enqueue(operation);
        }

        public Task<T> EnqueueOperationAsync<T>(ProcessingOperationWaitable<T> operation)
        {
            // Returns a null Task after disposal, so awaiting callers must check for null.
            return _queueProcessing?.Enqueue(operation);
        }

        /// <summary>
        /// True when there is no controller or it belongs to another layer. When it returns false,
        /// it also finishes the current stroke, so mask edits on that layer act after the pending
        /// stroke is committed.
        /// </summary>
        private bool IsNeedCreateNewBrushController(uint layerId)
        {
            if (_brushController == null)
            {
                return true;
            }

            if (_brushController.IdLayer != layerId)
            {
                return true;
            }

            _brushController.FinishStroke();
            return false;
        }

        #endregion

        #region Protected Methods

        protected void RaiseRenderStarted(IRenderSetting setting)
        {
            // Raised synchronously on the rendering thread.
            RenderStarted?.Invoke(setting);
        }

        protected void RaiseRenderFinished(IRenderResult result)
        {
            // Raised synchronously; StopProcessing clears this delegate so a render in progress
            // cannot report.
            RenderFinished?.Invoke(result);
        }

        protected IHistogramGenerator CreateHistogramGenerator()
        {
            // The image is null after disposal and is then handed to the factory as it is.
            var image = ProcessorWrapper?.GetLastResultMiplImage();
            return _histogramGeneratorFactory.CreateHistogramGenerator(image);
        }

        protected bool RenderImage(ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            // False after disposal, which Render treats as a failed render.
            return ProcessorWrapper?.StartProcessing(imageProcessorSettings) ?? false;
        }

        /// <summary>
        /// The profiler Begin and End calls are nested: each inner pair closes before the outer
        /// one, so they must stay balanced when the body changes.
        /// </summary>
        protected ImageVary GetRenderResultImage(Rectangle imageProcessingRect, Rectangle imageUpdateRect, Size resultSize, FlipRotateInfo flipRotateInfo)
        {
            MiplProfiler.ProfileBegin("RenderResultGLImage");
            var image = new ImageVary(imageProcessingRect, imageUpdateRect, flipRotateInfo, _isLowResolution);

            MiplProfiler.ProfileBegin("GetResultGLImage");
            // The GL image is produced at the requested result size, while MiplImage below holds
            // the wrapper's last result data.
            var glImage = ProcessorWrapper?.GetResultGLImage(resultSize);
            MiplProfiler.ProfileEnd();
            image.GLImage = glImage;
            image.ResultSize = resultSize;

            MiplProfiler.ProfileBegin("GetLastResultMiplImageData");
            image.MiplImage = ProcessorWrapper?.GetLastResultMiplImageData();
            MiplProfiler.ProfileEnd();

            MiplProfiler.ProfileEnd();

            return image;
        }

        protected ImageVary RenderOriginalImage(Rectangle imageRect, Size imageSize, FlipRotateInfo flipRotateInfo)
        {
            // The original image is never a partial update, so its update rectangle is always
            // Empty.
            var image = new ImageVary(imageRect, Rectangle.Empty, flipRotateInfo, _isLowResolution);

            using (new MiplScopeProfiler("GetOriginalGLImage"))
            {
                image.GLImage = ProcessorWrapper?.GetOriginalGLImage(imageRect, imageSize);
            }

            using (new MiplScopeProfiler("GetOriginalMiplImageData"))
            {
                image.MiplImage = ProcessorWrapper?.GetOriginalMiplImageData();
            }

            return image;
        }

        /// <summary>
        /// Same guards as RenderGLMask, returning the mask over finalRect as float arrays.
        /// </summary>
        private float[][] RenderMask(Rectangle imageRect, Rectangle finalRect)
        {
            if (_idRenderMaskLayout == 0)
            {
                return null;
            }

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
            {
                return null;
            }

            return ProcessorWrapper?.GetMask(_idRenderMaskLayout, finalRect);
        }

        /// <summary>
        /// No mask is given when no mask layer is set (id 0) or when the current brush works on
        /// another layer; otherwise only the finalRect region of the mask is requested.
        /// </summary>
        protected MiplGLImageMask RenderGLMask(Rectangle imageRect, Rectangle finalRect)
        {
            if (_idRenderMaskLayout == 0)
            {
                return null;
            }

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
            {
                return null;
            }

            return ProcessorWrapper?.GetGLMask(_idRenderMaskLayout, finalRect);
        }

        /// <summary>
        /// Same guards, but the whole mask is requested; used by mask-only renders.
        /// </summary>
        protected MiplGLImageMask RenderGLMask()
        {
            if (_idRenderMaskLayout == 0)
            {
                return null;
            }

            if (_brushController != null && _brushController.IdLayer != _idRenderMaskLayout)
            {
                return null;
            }

            return ProcessorWrapper?.GetGLMask(_idRenderMaskLayout);
        }

        #endregion

        #region Check Pixels

        /// <summary>
        /// Display cold pixels or not
        /// </summary>
        /// <param name="show"></param>
        public void SetShowColdPixels(bool show)
        {
            ProcessorWrapper?.SetShowColdPixels(show);
        }

        /// <summary>
        /// Display hot pixels or not
        /// </summary>
        /// <param name="show"></param>
        public void SetShowHotPixels(bool show)
        {
            ProcessorWrapper?.SetShowHotPixels(show);
        }

        #endregion

        #region Export Methods

        /// <param name="parameters"></param>
        /// <param name="imageProcessorSettings"></param>
        /// <summary>
        /// Export image based on IProcessorParameters.
        /// </summary>        
        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings)
        {
            // The instance is disposed after writing, so it cannot be used after an export.
            var image = ProcessorWrapper?.GetExportImage(imageProcessorSettings);
            _imageWriter.WriteImageToFile(image, parameters);

            ProcessorWrapper?.FullClear();
            Dispose();
        }

        public void ExportImage(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers)
        {
            // For example, with layers [base, A, B]: A and B are hidden; then the base alone is
            // exported, then base plus A, then base plus B. Finally every layer gets back its
            // stored Opacity. The first list entry is taken as the base layer.
            var images = new List<IMiplImage>();

            // make all layers, except base layer invisible
            foreach (var layer in layers.Skip(1))
            {
                SetLayerOpacity(layer.ID, 0);
            }

            // go over the layers, each time setting all other layers to 0 opacity except the current layer
            foreach (var layer in layers)
            {
                // A layer is hidden again after its export, so each image holds only that layer
                // over the base layer.
                SetLayerOpacity(layer.ID, 1);

                var image = ProcessorWrapper?.GetExportImage(imageProcessorSettings);
                // Null images are skipped, so the list can hold fewer images than there are
                // layers.
                if (image != null)
                {
                    images.Add(image);
                }

                // A reference comparison with the first entry; the base layer stays visible for
                // all later images.
                if (layer != layers[0])
                {
                    SetLayerOpacity(layer.ID, 0);
                }
            }

            // return all layers to their' original opacity setting
            foreach (var layer in layers)
            {
                // The base layer was forced to opacity 1 above, so it is restored here as well.
                SetLayerOpacity(layer.ID, (float)layer.Opacity);
            }

            // All layer images go to the writer in one call, in layer order.
            _imageWriter.WriteImageToFile(images, parameters);

            // As in the single-image export, the instance is disposed after writing.
            ProcessorWrapper?.FullClear();
            Dispose();
        }

        public IMiplImage GetCurrentImage(Size size)
        {
            // Builds full-quality export settings with no cache and no update region, covering an
            // area of the given size at the origin, with crop applied.
            var imageProcessorSettings = new ImageProcessorSettingsWrapper();
            imageProcessorSettings.ProcessingROI = new Rectangle(System.Drawing.Point.Empty, size);
            imageProcessorSettings.ProcessingSize = size;
            imageProcessorSettings.FinalRect = Rectangle.Empty;
            imageProcessorSettings.IsApplyCrop = true;
            imageProcessorSettings.IsExportMode = true;
            imageProcessorSettings.IsLensCorrectionPreview = false;
            imageProcessorSettings.IsPreviewQuality = false;
            imageProcessorSettings.IsUseCache = false;

            return ProcessorWrapper?.GetExportImage(imageProcessorSettings);
        }

        public IMiplImage GetCurrentImage(RenderSetting renderSetting)
        {
            // Uses the processor settings of the render setting as they are, with no overrides.
            return ProcessorWrapper?.GetExportImage(renderSetting.ImageProcessorSettings);
        }

        public IMiplImage GetCurrentCroppedImage()
        {
            var imageProcessorSettings = new ImageProcessorSettingsWrapper();
            var cropDescription = ProcessorWrapper?.GetCropDescription();
            // Without a crop description the size is Size.Empty, so the requested area has zero
            // size.
            var size = cropDescription?.CropSize ?? Size.Empty;
            imageProcessorSettings.ProcessingROI = new Rectangle(System.Drawing.Point.Empty, size);
            imageProcessorSettings.ProcessingSize = size;
            imageProcessorSettings.FinalRect = Rectangle.Empty;
            imageProcessorSettings.IsApplyCrop = true;
            imageProcessorSettings.IsExportMode = true;
            imageProcessorSettings.IsLensCorrectionPreview = false;
            imageProcessorSettings.IsPreviewQuality = false;
            imageProcessorSettings.IsUseCache = false;

            return ProcessorWrapper?.GetExportImage(imageProcessorSettings);
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Set brush setting for clone and stamp feature. Use after deserialization for texture.
        /// </summary>
        public virtual void SetCloneAndStampBrushSetting(BrushSettingWrapper brushSetting)
        {
        }

        /// <summary>
        /// Set brush mode for clone and stamp feature. Use after deserialization for texture.
        /// </summary>
        public virtual void SetCloneAndStampBrushMode(BrushModeEnum brushMode)
        {
        }

        /// <summary>
        /// Use for clone and stamp feature (preview overlay).
        /// </summary>
        public virtual void PreviewCloneAndStamp(Point point)
        {
        }

        /// <summary>
        /// Clone and stamp members; only ProcessingCloneAndStamp does the work.
        /// </summary>
        public virtual void CreateMiplCloneAndStampController(uint idLayer)
        {
        }

        /// <summary>
        /// Clone-and-stamp member that does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void SetClonePoint(Point point)
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void SetStampPoint(Point point)
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void StartCloneAndStampBrush()
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void StrokeCloneAndStamp(Point point)
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void CancelPreviewCloneAndStamp()
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void FinishCloneAndStampBrush()
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void CancelCloneAndStampBrush()
        {
        }

        /// <summary>
        /// Does nothing at this level; subclasses may override it.
        /// </summary>
        public virtual void ResetCloneAndStampBrush()
        {
        }

        /// <summary>
        /// Returns null at this level.
        /// </summary>
        public virtual IMiplImage GetCloneAndStampFullResult()
        {
            return null;
        }

        #endregion

        public void SetLayerNeedReblend(uint layerId)
        {
            // Checks _disposed explicitly and also uses the null-conditional call on the wrapper.
            if (_disposed)
            {
                return;
            }

            ProcessorWrapper?.SetLayerNeedReblend(layerId);
        }

        public void SetMiplImageProcessorUpdateCallback(Action action)
        {
            if (_disposed) return;

            // Registers the callback on the wrapper; ignored once disposed.
            ProcessorWrapper?.SetUpdateCallback(action);
        }

        public void DisableRender()
        {
            // Affects only Render; queued operations that are not renders still run.
            _isRenderDisabled = true;
        }

        public void ResumeRender()
        {
            _isRenderDisabled = false;
        }

        /// <summary>
        /// True only while a render with an abortable setting is still in its engine stage.
        /// </summary>
        public bool GetCanAbortRendering()
        {
            return _canAbortRendering;
        }

        public void AbortProcessing()
        {
            // The flag is set before the engine is told to abort, so Render returns null at its
            // next check even if the engine still returns success.
            _isRenderAborted = true;
            ProcessorWrapper?.AbortProcessing();
        }

        public void ChangeCanvasSize(Size oldCanvasSize, List<ILayer> layers)
        {
            // Maps each layer id to a scale of file pixels per loaded pixel. For example, a
            // 4000x3000 file loaded as a 1000x750 image gives (4, 4). Base, adjustment and
            // synthetic-texture layers get PointF.Empty. Dictionary.Add throws if two layers share
            // an id.
            var scalings = new Dictionary<uint, PointF>();
            for (var i = 0; i < layers.Count; i++)
            {
                var l = layers[i];
                if (l.IsBaseLayer || l.LayerType == LayerTypeEnum.Adjustment || l.GetIsSyntheticTexture())
                {
                    scalings.Add(l.ID, PointF.Empty);
                    continue;
                } 

                var imageSize = _exifLoader.GetImageSize(l.CacheNameImageFile);
                // Casting requires each image layer's ImageSource to implement IMiplImageData;
                // otherwise an InvalidCastException is thrown.
                var miplImageSize = ((IMiplImageData) l.ImageSource).GetSize();

                var scaling = new PointF((float) imageSize.Width / miplImageSize.Width,
                    (float) imageSize.Height / miplImageSize.Height);

                scalings.Add(l.ID, scaling);
            }
            ProcessorWrapper?.ChangeCanvasSize(oldCanvasSize, scalings);
        }

        #region IDisposable Members

        public void Dispose()
        {
            // The standard dispose pattern: all cleanup is in Dispose(bool).
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public void StopProcessing()
        {
            // Aborts first, then removes RenderFinished subscribers so a render in progress does
            // not report, and only then stops the queue.
            AbortProcessing();
            RenderFinished = null;
            _queueProcessing?.StopProcessing();
        }

        #endregion
        private void OnQueueStopped()
        {
            // Reached through the queue's QueueStopped event wired in Init.
            IsProcessingStopped = true;
            ProcessingStopped?.Invoke(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing after the first.
            if (_disposed)
            {
                return;
            }

            _disposed = true;

            // The queue is disposed first so no further operations start. Then the engine is
            // aborted and finally disposed, after which the forwarders turn into no-ops.
            _queueProcessing?.Dispose();
            _brushController = null;

            ProcessorWrapper?.AbortProcessing();
            _processingSettings = null;

            _queueProcessing = null;

            RenderStarted = null;
            // OperationFailed needs no clearing here because OnOperationFailed already drops
            // failures once _disposed is set.
            RenderFinished = null;

            ProcessorWrapper?.Dispose();
            ProcessorWrapper = null;

            _histogramGeneratorFactory = null;
        }

        public void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType)
        {
            // Dereferences ProcessorWrapper directly, so it is valid only before disposal.
            ProcessorWrapper.SetOverlayPixelsType(pixelsType);
        }
    }
}
