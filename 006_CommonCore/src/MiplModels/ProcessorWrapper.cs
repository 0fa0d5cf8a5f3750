/*
 * Wraps one MiplImageProcessor and forwards layer, mask, effect, crop, transform, erase and
 * rendering calls to it. Most members use the null-conditional operator, so once Dispose has
 * cleared the processor they do nothing and return null, false, 0, Rectangle.Empty or Size.Empty.
 * A few members check the disposed flag: SetMiplProcessor, SetMiplImageProcessor and
 * GetCopyProcessorForPreview throw ObjectDisposedException, and the three controller factories
 * return null. The wrapper owns its processor, so swapping in a new one disposes the old one
 * first, and Dispose releases the current one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MiplWrapper;
using Common.Infrastructure.Extensions;
using System.Drawing;
using Size = System.Drawing.Size;
using Point = System.Drawing.Point;

namespace Common.Core.MiplModels
{
    public class ProcessorWrapper : IDisposable
    {
        /// <summary>
        /// The single owned processor; it is replaced by the two setter methods and set to null by
        /// Dispose, and null makes the ?.-guarded members into no-ops.
        /// </summary>
        private MiplImageProcessor _processor;
        /// <summary>
        /// Written first in Dispose; volatile makes the new value visible to reads of the flag made
        /// on other threads.
        /// </summary>
        private volatile bool _disposed = false;

        /// <summary>
        /// Builds a fresh processor from the given factory and helper; the wrapper will dispose it.
        /// </summary>
        public ProcessorWrapper(IResultFactory resultFactory, IConvertImageHelper helper)
        {
            _processor = new MiplImageProcessor(resultFactory, helper);
        }

        /// <summary>
        /// Adopts the given processor as-is; it is disposed when replaced or when the wrapper is
        /// disposed.
        /// </summary>
        public ProcessorWrapper(MiplImageProcessor processor)
        {
            _processor = processor;
        }

        /// <summary>
        /// Disposes the current processor before storing the new one. No null check is made here,
        /// so passing null leaves the wrapper with no processor, and the guarded calls then do
        /// nothing.
        /// </summary>
        public void SetMiplProcessor(MiplImageProcessor processor)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            _processor?.Dispose();
            _processor = processor;
        }

        public void AddImageLayer(IMiplImage image, uint id)
        {
            var layer = new MiplImageLayer(image, id);
            _processor?.AddLayer(layer);
        }

        public void SetImageAsOriginal(MiplImageData imageData)
        {
            _processor?.SetImageAsOriginal(imageData);
        }

        public void AddImageLayer(IMiplImage image, uint id, Size fullImageSize)
        {
            var layer = new MiplImageLayer(image, id);
            _processor?.AddLayer(layer);
        }

        /// <summary>
        /// Returns null when there is no processor; the copy comes from the processor itself.
        /// </summary>
        public MiplImageProcessor GetCopyImageProcessor()
        {
            return _processor?.GetCopyProcessor();
        }

        public IMiplImage GetLayerMiplImage(uint id)
        {
            return _processor?.GetLayerMiplImage(id);
        }

        /// <summary>
        /// Unlike GetCopyImageProcessor, this throws after Dispose instead of returning null.
        /// </summary>
        public MiplImageProcessor GetCopyProcessorForPreview(List<String> noRenderEffectsNames)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            return _processor?.GetCopyProcessorForPreview(noRenderEffectsNames);
        }

        public CopyProcessorData GetLooksProcessor(Size looksPreviewsFitSize)
        {
            return _processor?.GetLooksProcessor(looksPreviewsFitSize);
        }

        /// <summary>
        /// The same swap as SetMiplProcessor, except that the new value goes through OrThrowIfNull;
        /// the previous processor is already disposed when that call runs.
        /// </summary>
        public void SetMiplImageProcessor(MiplImageProcessor processor)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            _processor?.Dispose();
            _processor = processor.OrThrowIfNull(nameof(processor));
        }

        public void AddAdjustmentLayer(uint idLayer)
        {
            var layer = new MiplAdjustmentLayer(idLayer);
            _processor?.AddLayer(layer);
        }

        /// <summary>
        /// Like the single-argument overload, but the processor is told to place the new layer
        /// after insertAfterId.
        /// </summary>
        public void AddAdjustmentLayer(uint idLayer, uint insertAfterId)
        {
            var layer = new MiplAdjustmentLayer(idLayer);
            _processor?.AddLayer(layer, insertAfterId);
        }

        public void AddImageLayer(IMiplImage image, uint idLayer, AddLayerParameters parameters)
        {
            var layer = new MiplImageLayer(image, idLayer);
            _processor?.AddLayer(layer, parameters);
        }

        /// <summary>
        /// The filter is built as an adjustment layer and attached as a sub-layer of idParentLayer;
        /// AddFilterLayerFirstChild differs only in asking for the first sub-layer position.
        /// </summary>
        public void AddFilterLayer(uint idParentLayer, uint idLayer)
        {
            var filterLayer = new MiplAdjustmentLayer(idLayer);
            _processor?.AddSubLayer(idParentLayer, filterLayer);
        }

        public void AddFilterLayerFirstChild(uint idParentLayer, uint idLayer)
        {
            var filterLayer = new MiplAdjustmentLayer(idLayer);
            _processor?.AddSubLayerFirstPosition(idParentLayer, filterLayer);
        }

        /// <summary>
        /// A new effect factory is made per call; the effect is created even when there is no
        /// processor and is then not passed on.
        /// </summary>
        public void AddEffect(IMiplImage image, uint idLayer, uint idEffect, string nameEffect)
        {
            var factory = new MiplEffectFactory();
            var effect = factory.makeEffectWithID(nameEffect, idEffect, image);
            _processor?.AddEffect(idLayer, effect);
        }

        public List<byte> GetMask(uint idLayer)
        {
            return _processor?.GetMaskCompressed(idLayer);
        }

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer)
        {
            return _processor?.GetMaskEmptyParameters(idLayer);
        }

        public void SetMask(uint idLayer, List<byte> compressedMask)
        {
            _processor?.SetMask(idLayer, compressedMask);
        }

        public void CopyMask(uint idLayer)
        {
            _processor?.CopyMask(idLayer);
        }

        public void RemoveMask(uint idLayer)
        {
            _processor?.RemoveMask(idLayer);
        }

        public void CreateMaskWithSize(uint idLayer, float value)
        {
            _processor?.CreateMaskWithSize(idLayer, value);
        }

        public void PasteMask(uint idLayer)
        {
            _processor?.PasteMask(idLayer);
        }

        /// <summary>
        /// Returns false when there is no processor, so a disposed wrapper reports every layer as
        /// disabled.
        /// </summary>
        public bool IsLayerEnabled(uint idLayer)
        {
            return _processor?.IsLayerEnabled(idLayer) ?? false;
        }

        public bool IsLayerNeedBlend(uint idLayer)
        {
            return _processor?.IsLayerNeedBlend(idLayer) ?? false;
        }

        public bool IsLayerHasSky(uint idLayer)
        {
            return _processor?.IsLayerHasSky(idLayer) ?? false;
        }

        public bool IsLayerHasSkin(uint idLayer)
        {
            return _processor?.IsLayerHasSkin(idLayer) ?? false;
        }

        public bool IsLayerHasPortrait(uint idLayer)
        {
            return _processor?.IsLayerHasPortrait(idLayer) ?? false;
        }

        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            _processor?.SetLayerEnabled(idLayer, enabled);
        }

        /// <summary>
        /// Returns 0 when there is no processor; GetLayerOpacity and GetLayerPosition use the same
        /// fallback.
        /// </summary>
        public uint GetLayerLevel(uint idLayer)
        {
            return _processor?.GetLayerLevel(idLayer) ?? 0;
        }

        public float GetLayerOpacity(uint idLayer)
        {
            return _processor?.GetLayerOpacity(idLayer) ?? 0;
        }

        public void SetBlendMode(uint idLayer, MiplBlendMode blendMode)
        {
            _processor?.SetBlendMode(idLayer, blendMode);
        }

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum)
        {
            _processor?.SetImageOrientation(imageOrientationEnum);
        }

        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
        {
            return _processor?.PrepareTransform(layerID, foregroundSettings, backgroundSettings);
        }

        public void SetTransformMatrix(uint layerID, AffineTransformWrapper transform)
        {
            _processor?.SetLayerTransform(layerID, transform);
        }

        /// <summary>
        /// The processor's transform is copied field by field into a WPF Matrix, in the order M11,
        /// M12, M21, M22, OffsetX, OffsetY. The result is null when there is no processor or when
        /// the processor returns no transform.
        /// </summary>
        public Matrix? GetTransformMatrix(uint layerID, bool matrixForDoc)
        {
            var transformMatrix = _processor?.GetLayerTransform(layerID, matrixForDoc);
            if (transformMatrix is null)
            {
                return null;
            }

            return new Matrix(transformMatrix.M11, transformMatrix.M12, transformMatrix.M21, transformMatrix.M22, transformMatrix.OffsetX, transformMatrix.OffsetY);
        }

        public void SetShowMaskLayer(uint idLayer)
        {
            _processor?.SetShowMaskLayer(idLayer);
        }

        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            _processor?.SetLayerOpacity(idLayer, opacity);
        }

        public void SetFiltersAmount(uint idLayer, float amount)
        {
            _processor?.SetEffectAmount(idLayer, amount);
        }

        public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize)
        {
            _processor?.SetCropDescription(cropAngle, cropLocation, cropSize);
        }

        public void SetCropDescription(CropSettingWrapper cropSetting)
        {
            _processor?.SetCropDescription(cropSetting);
        }

        public IMiplImage GetLastResultMiplImage()
        {
            return _processor?.GetMiplImageLastResult();
        }

        public void ResetParametersValues(uint idLayer)
        {
            _processor?.SetParametersDefault(idLayer);
        }

        public void MoveFilter(uint idFilter, uint idMovedOver)
        {
            _processor?.MoveFilter(idFilter, idMovedOver);
        }

        public void MoveLayer(uint idLayer, uint idMovedOver)
        {
            _processor?.MoveLayer(idLayer, idMovedOver);
        }

        public int GetLayerPosition(uint idLayer)
        {
            return _processor?.GetLayerPosition(idLayer) ?? 0;
        }

        /// <summary>
        /// Returns false when there is no processor and also when the processor throws, so callers
        /// cannot tell a failure apart from a refusal. The profiler scope is disposed by the using
        /// block even on the early return.
        /// </summary>
        public bool StartProcessing(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
        {
            try
            {
                using (new MiplScopeProfiler("CS_StartProcessing"))
                {
                    return _processor?.StartProcessing(imageProcessorSettingsWrapper) ?? false;
                }
            }
            catch
            {
                return false;
            }
        }

        public void RemoveLayer(uint id)
        {
            _processor?.RemoveLayer(id);
        }

        public void RemoveFilter(uint id)
        {
            _processor?.RemoveFilter(id);
        }

        /// <summary>
        /// Exceptions from the processor are swallowed, so this returns normally whether or not the
        /// removal succeeded.
        /// </summary>
        public void RemoveAllAboveLayer(uint idLayer)
        {
            try
            {
                _processor?.RemoveAllAboveLayer(idLayer);
            }
            catch { }
        }

        public void RemoveEffect(uint layoutID, uint effectID)
        {
            _processor?.RemoveEffect(layoutID, effectID);
        }

        public List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect)
        {
            return _processor?.GetEffectParameters(idLayer, idEffect) ?? null;
        }

        public List<IMiplParameter> GetSuggestedParameters(uint idLayer, uint idEffect)
        {
            return _processor?.GetSuggestedParameters(idLayer, idEffect) ?? null;
        }

        public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value)
        {
            _processor?.SetParameterValue(idLayer, idEffect, nameParameter, value);
        }

        public void SetParameterOptionalData(uint idLayer, uint idEffect, string nameParameter, object optionalData)
        {
            _processor?.SetOptionalDataParameter(idLayer, idEffect, nameParameter, optionalData);
        }

        public void SetEffectContext(Dictionary<uint, IMiplImage> pairs)
        {
            _processor?.SetEffectParametersContext(pairs);
        }

        /// <summary>
        /// Rectangle.Empty when there is no processor.
        /// </summary>
        public Rectangle GetUpdateRect(uint id)
        {
            return _processor?.GetMaskUpdateRect(id) ?? Rectangle.Empty;
        }

        /// <summary>
        /// A rectangle with an empty size goes back unchanged without consulting the processor; for
        /// example (10, 10, 0, 0) is returned as (10, 10, 0, 0). Otherwise the processor's result,
        /// or Rectangle.Empty when there is none.
        /// </summary>
        public Rectangle GetVisualUpdateRect(Rectangle rect, Size size)
        {
            if (rect.Size.IsEmpty)
            {
                return rect;
            }

            return _processor?.GeVisualUpdateRect(rect, size) ?? Rectangle.Empty;
        }

        /// <summary>
        /// After Dispose this returns null. Otherwise it calls the processor directly, without ?.,
        /// and the controller is bound to idLayer. The other two factories follow the same pattern.
        /// </summary>
        public BrushControllerWrapper CreateBrushController(uint idLayer)
        {
            if (_disposed)
            {
                return null;
            }

            return new BrushControllerWrapper(_processor.CreateMiplBrushController(idLayer), idLayer);
        }

        public BrushControllerWrapper CreateBrushController(uint idLayer, BrushSettingWrapper settings)
        {
            if (_disposed)
            {
                return null;
            }

            return new BrushControllerWrapper(_processor.CreateMiplBrushController(idLayer), settings, idLayer);
        }

        public CloneAndStampControllerWrapper CreateCloneAndStampController(uint idLayer)
        {
            if (_disposed)
            {
                return null;
            }

            return new CloneAndStampControllerWrapper(_processor.CreateMiplCloneAndStampController(idLayer), idLayer);
        }

        /// <summary>
        /// The null-conditional covers the whole chain, so GetData is skipped and null is returned
        /// when there is no processor; the other GetData-based getters behave the same way.
        /// </summary>
        public BitmapSource GetResultImage(Size imageSize)
        {
            return _processor?.GetLastResult(imageSize).GetData();
        }

        public BitmapSource GetOriginalImage(Rectangle imageRect, Size imageSize)
        {
            return _processor?.GetOriginalImage(imageRect, imageSize).GetData();
        }

        public MiplGLImageMask GetGLMask(uint idLayer, System.Drawing.Rectangle finalRect)
        {
            return _processor?.GetWorkingGLMask(idLayer, finalRect);
        }

        public MiplGLImageMask GetGLMask(uint idLayer)
        {
            return _processor?.GetWorkingGLMask(idLayer);
        }

        public float[][] GetMask(uint idLayer, System.Drawing.Rectangle finalRect)
        {
            return _processor?.GetWorkingMask(idLayer, finalRect).GetData();
        }

        public BitmapSource GetMaskThumbnailData(uint idLayer)
        {
            return _processor?.GetMaskThumbnailData(idLayer).GetData();
        }

        /// <summary>
        /// Size.Empty when there is no processor.
        /// </summary>
        public Size GetMaskThumbnailSize(uint idLayer)
        {
            return _processor?.GetMaskThumbnailSize(idLayer) ?? Size.Empty;
        }

        public void SetShowColdPixels(bool show)
        {
            _processor?.setShowColdPixels(show);
        }

        public void SetShowHotPixels(bool show)
        {
            _processor?.setShowHotPixels(show);
        }

        public void SetOverlayPixelsType(OverlayPixelsTypeEnum pixelsType)
        {
            _processor?.setOverlayPixelsType(pixelsType);
        }

        public IMiplImage PrepareErase()
        {
            return _processor?.PrepareErase();
        }

        public IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            return _processor?.PrepareErase(imageProcessingRect, imageResultSize, applyCrop);
        }

        /// <summary>
        /// The processor takes the progress delegate before the method argument, so the arguments
        /// are reordered here; progress may be null.
        /// </summary>
        public IMiplImage Erase(uint operateOnLayerID, ImageInpaintMethodEnum method, ImageInpaintProgressDelegate progress = null)
        {
            return _processor?.Erase(operateOnLayerID, progress, method);
        }

        public IMiplMaskImage GetLuminosityMask()
        {
            return _processor?.GetLuminosityMask();
        }

        public void SetMask(uint operateOnLayerID, IMiplMaskImage mask)
        {
            _processor?.SetMask(operateOnLayerID, mask);
        }

        public IMiplImage GetExportImage(ImageProcessorSettingsWrapper imageProcessorSettingsWrapper)
        {
            return _processor?.GetExportImage(imageProcessorSettingsWrapper);
        }

        public IMiplImage PrepareCloneAndStamp()
        {
            return _processor?.PrepareCloneAndStamp();
        }

        public IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop)
        {
            return _processor?.PrepareCloneAndStamp(imageProcessingRect, imageResultSize, applyCrop);
        }

        public void FullClear()
        {
            _processor?.fullClear();
        }

        /// <summary>
        /// Rectangle.Empty when there is no processor.
        /// </summary>
        public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize)
        {
            return _processor?.GetUpdatedRect(idLayer, imageRect, finalRect, imageSize) ?? Rectangle.Empty;
        }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            _processor?.SetImageMappingMode(layerId, imageMappingMode, ignoreRotation);
        }

        public MiplGLImage GetResultGLImage(Size imageSize)
        {
            return _processor?.GetLastGLResult(imageSize).GetData();
        }

        public MiplGLImage GetOriginalGLImage(Rectangle imageRect, Size imageSize)
        {
            return _processor?.GetOriginalGL(imageRect, imageSize).GetData();
        }

        public MiplImageData GetOriginalMiplImageData()
        {
            return _processor?.GetOriginalMiplImageData();
        }


        public MiplImageData GetLastResultMiplImageData()
        {
            return _processor?.GetLastResultMiplImageData();
        }

        public void SetLayerNeedReblend(uint layerID)
        {
            _processor?.SetLayerNeedReblend(layerID);
        }

        /// <summary>
        /// Dispose passes null here to detach the callback before aborting and disposing.
        /// </summary>
        public void SetUpdateCallback(Action action)
        {
            _processor?.SetUpdateCallback(action);
        }

        public CropSettingWrapper GetCropDescription()
        {
            return _processor?.GetCropDescription();
        }

        public void ChangeCanvasSize(Size oldCanvas, Dictionary<uint, PointF> textureInfo)
        {
            _processor?.ChangeCanvasSize(oldCanvas, textureInfo);
        }

        public void AbortProcessing()
        {
            _processor?.AbortProcessing();
        }

        /// <summary>
        /// Sets the flag first so that the guarded members stop at once, then detaches the update
        /// callback, aborts processing, disposes the processor and clears the field. A second call
        /// finds _processor null, so the ?. calls do nothing.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            _processor?.SetUpdateCallback(null);
            AbortProcessing();
            _processor?.Dispose();
            _processor = null;
        }

        /// <summary>
        /// Sets several optional-data values in one call, keyed by parameter name, instead of one
        /// name per call.
        /// </summary>
        public void SetParameterOptionalData(in uint adjustmentLayerId, in uint effectId, Dictionary<string, object> parameters)
        {
            _processor?.SetOptionalDataParameter(adjustmentLayerId, effectId, parameters);
        }

        public float GetAutoHorizonAngle()
        {
            return 0;
        }

        public Rect GetAutoCropRect(float aspectX, float aspectY)
        {
            return Rect.Empty;
        }
    }
}
