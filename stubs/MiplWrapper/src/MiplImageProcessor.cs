// Stand-in for the MiplWrapper image engine library (plain: it processes nothing), written for this project: the layer stack and its rendering.
// Keeps the stack the callers build (layers, filters, flags, opacity, transforms, masks, crop) so
// it reads back what was set. Nothing is rendered: results are blank images of the size asked for
// (an erase's, of its layer's image), and the luminosity mask, which would need rendering, is absent.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media.Imaging;

namespace MiplWrapper
{
    public class MiplImageProcessor : IDisposable
    {
        private class LayerState
        {
            public MiplLayer Layer;
            public uint? ParentId;
            public bool Enabled = true;
            public float Opacity = 1f;
            public AffineTransformWrapper Transform;
            public List<MiplEffect> Effects = new List<MiplEffect>();
        }

        private readonly IResultFactory _resultFactory;
        private readonly List<LayerState> _layers = new List<LayerState>();
        private readonly Dictionary<uint, List<byte>> _masks = new Dictionary<uint, List<byte>>();
        private List<byte> _copiedMask;
        private MiplImageData _original;
        private CropSettingWrapper _cropSetting;
        private ImageProcessorSettingsWrapper _lastSettings;

        public MiplImageProcessor(IResultFactory resultFactory, IConvertImageHelper helper)
        {
            _resultFactory = resultFactory;
        }

        private Size LastSize => _lastSettings?.ProcessingSize ?? Size.Empty;

        private LayerState Find(uint id) => _layers.FirstOrDefault(l => l.Layer.GetId() == id);

        private List<LayerState> TopLayers => _layers.Where(l => l.ParentId == null).ToList();

        #region Layers

        public void AddLayer(MiplLayer layer)
        {
            _layers.Add(new LayerState { Layer = layer });
        }

        public void AddLayer(MiplLayer layer, uint insertAfterId)
        {
            var after = Find(insertAfterId);
            _layers.Insert(after == null ? _layers.Count : _layers.IndexOf(after) + 1, new LayerState { Layer = layer });
        }

        public void AddLayer(MiplLayer layer, AddLayerParameters parameters)
        {
            AddLayer(layer, parameters.LayerAfterId);
        }

        public void AddSubLayer(uint idParentLayer, MiplLayer layer)
        {
            _layers.Add(new LayerState { Layer = layer, ParentId = idParentLayer });
        }

        public void AddSubLayerFirstPosition(uint idParentLayer, MiplLayer layer)
        {
            var first = _layers.FirstOrDefault(l => l.ParentId == idParentLayer);
            _layers.Insert(first == null ? _layers.Count : _layers.IndexOf(first), new LayerState { Layer = layer, ParentId = idParentLayer });
        }

        public IMiplImage GetLayerMiplImage(uint id) => (Find(id)?.Layer as MiplImageLayer)?.Image;

        public bool IsLayerEnabled(uint idLayer) => Find(idLayer)?.Enabled ?? false;

        public bool IsLayerNeedBlend(uint idLayer) => false;

        public bool IsLayerHasSky(uint idLayer) => false;

        public bool IsLayerHasSkin(uint idLayer) => false;

        public bool IsLayerHasPortrait(uint idLayer) => false;

        public void SetLayerEnabled(uint idLayer, bool enabled)
        {
            var layer = Find(idLayer);
            if (layer != null)
            {
                layer.Enabled = enabled;
            }
        }

        public uint GetLayerLevel(uint idLayer) => Find(idLayer)?.ParentId == null ? 0u : 1u;

        public float GetLayerOpacity(uint idLayer) => Find(idLayer)?.Opacity ?? 0f;

        public void SetLayerOpacity(uint idLayer, float opacity)
        {
            var layer = Find(idLayer);
            if (layer != null)
            {
                layer.Opacity = opacity;
            }
        }

        public int GetLayerPosition(uint idLayer) => TopLayers.FindIndex(l => l.Layer.GetId() == idLayer);

        public void MoveLayer(uint idLayer, uint idMovedOver) => Move(idLayer, idMovedOver);

        public void MoveFilter(uint idFilter, uint idMovedOver) => Move(idFilter, idMovedOver);

        private void Move(uint id, uint idMovedOver)
        {
            var moved = Find(id);
            var over = Find(idMovedOver);
            if (moved == null || over == null)
            {
                return;
            }
            _layers.Remove(moved);
            _layers.Insert(_layers.IndexOf(over) + 1, moved);
        }

        public void RemoveLayer(uint id)
        {
            _layers.RemoveAll(l => l.Layer.GetId() == id || l.ParentId == id);
            _masks.Remove(id);
        }

        public void RemoveFilter(uint id) => RemoveLayer(id);

        public void RemoveAllAboveLayer(uint idLayer)
        {
            var layer = Find(idLayer);
            if (layer == null)
            {
                return;
            }
            var above = TopLayers.Skip(TopLayers.IndexOf(layer) + 1).Select(l => l.Layer.GetId()).ToList();
            foreach (var id in above)
            {
                RemoveLayer(id);
            }
        }

        public void SetBlendMode(uint idLayer, MiplBlendMode blendMode) { }

        public void SetLayerNeedReblend(uint layerID) { }

        public void SetShowMaskLayer(uint idLayer) { }

        public void SetImageMappingMode(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation) { }

        public void SetLayerTransform(uint layerID, AffineTransformWrapper transform)
        {
            var layer = Find(layerID);
            if (layer != null)
            {
                layer.Transform = transform;
            }
        }

        public AffineTransformWrapper GetLayerTransform(uint layerID, bool matrixForDoc) => Find(layerID)?.Transform;

        public void ChangeCanvasSize(Size oldCanvas, Dictionary<uint, PointF> textureInfo) { }

        public void fullClear()
        {
            _layers.Clear();
            _masks.Clear();
        }

        #endregion

        #region Effects

        public void AddEffect(uint idLayer, MiplEffect effect)
        {
            Find(idLayer)?.Effects.Add(effect);
        }

        public void RemoveEffect(uint layoutID, uint effectID)
        {
            Find(layoutID)?.Effects.RemoveAll(e => e.Id == effectID);
        }

        public List<IMiplParameter> GetEffectParameters(uint idLayer, uint idEffect) => new List<IMiplParameter>();

        public List<IMiplParameter> GetSuggestedParameters(uint idLayer, uint idEffect) => new List<IMiplParameter>();

        public void SetParameterValue(uint idLayer, uint idEffect, string nameParameter, float value) { }

        public void SetOptionalDataParameter(uint idLayer, uint idEffect, string nameParameter, object optionalData) { }

        public void SetOptionalDataParameter(uint idLayer, uint idEffect, Dictionary<string, object> parameters) { }

        public void SetParametersDefault(uint idLayer) { }

        public void SetEffectAmount(uint idLayer, float amount) { }

        public void SetEffectParametersContext(Dictionary<uint, IMiplImage> pairs) { }

        #endregion

        #region Masks

        public List<byte> GetMaskCompressed(uint idLayer) => _masks.TryGetValue(idLayer, out var mask) ? mask : null;

        public MiplMaskEmptyParameters GetMaskEmptyParameters(uint idLayer) => new MiplMaskEmptyParameters();

        public void SetMask(uint idLayer, List<byte> compressedMask) => _masks[idLayer] = compressedMask;

        public void SetMask(uint idLayer, IMiplMaskImage mask) => _masks[idLayer] = mask?.CompressMaskData();

        public void CopyMask(uint idLayer) => _copiedMask = GetMaskCompressed(idLayer);

        public void PasteMask(uint idLayer) => _masks[idLayer] = _copiedMask;

        public void RemoveMask(uint idLayer) => _masks.Remove(idLayer);

        public void CreateMaskWithSize(uint idLayer, float value) => _masks.Remove(idLayer);

        public IMiplMaskImage GetLuminosityMask() => null;

        public Rectangle GetMaskUpdateRect(uint id) => Rectangle.Empty;

        public Rectangle GeVisualUpdateRect(Rectangle rect, Size size) => rect;

        public Rectangle GetUpdatedRect(uint idLayer, Rectangle imageRect, Rectangle finalRect, Size imageSize) => Rectangle.Empty;

        public MiplGLImageMask GetWorkingGLMask(uint idLayer, Rectangle finalRect) =>
            new MiplGLImageMask(0f, (uint)finalRect.Width, (uint)finalRect.Height);

        public MiplGLImageMask GetWorkingGLMask(uint idLayer) =>
            new MiplGLImageMask(0f, (uint)LastSize.Width, (uint)LastSize.Height);

        public IResult<float[][]> GetWorkingMask(uint idLayer, Rectangle finalRect) =>
            BlankImage.Result(_resultFactory, Enumerable.Range(0, finalRect.Height).Select(_ => new float[finalRect.Width]).ToArray());

        public IResult<BitmapSource> GetMaskThumbnailData(uint idLayer) => BlankImage.Result(_resultFactory, BlankImage.Create(GetMaskThumbnailSize(idLayer)));

        public Size GetMaskThumbnailSize(uint idLayer) => Size.Empty;

        public MiplBrushController CreateMiplBrushController(uint idLayer) => new MiplBrushController();

        public MiplCloneAndStampController CreateMiplCloneAndStampController(uint idLayer) =>
            new MiplCloneAndStampController(_resultFactory, GetLayerMiplImage(idLayer).GetSize());

        #endregion

        #region Crop and orientation

        public void SetImageOrientation(ImageOrientationEnum imageOrientationEnum) { }

        public void SetCropDescription(float cropAngle, Point cropLocation, Size cropSize)
        {
            _cropSetting = new CropSettingWrapper { CropAngle = cropAngle, CropLocation = cropLocation, CropSize = cropSize };
        }

        public void SetCropDescription(CropSettingWrapper cropSetting) => _cropSetting = cropSetting;

        public CropSettingWrapper GetCropDescription() => _cropSetting;

        #endregion

        #region Processing and results

        public void SetImageAsOriginal(MiplImageData imageData) => _original = imageData;

        public MiplImageData GetOriginalMiplImageData() => _original;

        public bool StartProcessing(ImageProcessorSettingsWrapper settings)
        {
            _lastSettings = settings;
            return true;
        }

        public void AbortProcessing() { }

        public void SetUpdateCallback(Action action) { }

        public void setShowColdPixels(bool show) { }

        public void setShowHotPixels(bool show) { }

        public void setOverlayPixelsType(OverlayPixelsTypeEnum pixelsType) { }

        public IResult<BitmapSource> GetLastResult(Size imageSize) => BlankImage.Result(_resultFactory, BlankImage.Create(imageSize));

        public IResult<BitmapSource> GetOriginalImage(Rectangle imageRect, Size imageSize) => BlankImage.Result(_resultFactory, BlankImage.Create(imageSize));

        public IResult<MiplGLImage> GetLastGLResult(Size imageSize) =>
            BlankImage.Result(_resultFactory, new MiplGLImage((uint)imageSize.Width, (uint)imageSize.Height));

        public IResult<MiplGLImage> GetOriginalGL(Rectangle imageRect, Size imageSize) =>
            BlankImage.Result(_resultFactory, new MiplGLImage((uint)imageSize.Width, (uint)imageSize.Height));

        public IMiplImage GetMiplImageLastResult() => new MiplImage(_resultFactory, LastSize);

        public MiplImageData GetLastResultMiplImageData() => new MiplImageData(_resultFactory, LastSize);

        public IMiplImage GetExportImage(ImageProcessorSettingsWrapper settings) => new MiplImage(_resultFactory, settings.ProcessingSize);

        public TransformImages PrepareTransform(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings)
        {
            return new TransformImages
            {
                Foreground = BlankImage.Result(_resultFactory, BlankImage.Create(foregroundSettings.ProcessingSize)),
                Background = BlankImage.Result(_resultFactory, BlankImage.Create(backgroundSettings.ProcessingSize))
            };
        }

        public IMiplImage PrepareErase() => new MiplImage(_resultFactory, LastSize);

        public IMiplImage PrepareErase(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop) => new MiplImage(_resultFactory, imageResultSize);

        public IMiplImage Erase(uint operateOnLayerID, ImageInpaintProgressDelegate progress, ImageInpaintMethodEnum method) =>
            new MiplImage(_resultFactory, GetLayerMiplImage(operateOnLayerID).GetSize());

        public IMiplImage PrepareCloneAndStamp() => new MiplImage(_resultFactory, LastSize);

        public IMiplImage PrepareCloneAndStamp(Rectangle imageProcessingRect, Size imageResultSize, bool applyCrop) => new MiplImage(_resultFactory, imageResultSize);

        #endregion

        #region Copies

        public MiplImageProcessor GetCopyProcessor()
        {
            var copy = new MiplImageProcessor(_resultFactory, null)
            {
                _original = _original,
                _cropSetting = _cropSetting,
                _lastSettings = _lastSettings
            };
            foreach (var layer in _layers)
            {
                copy._layers.Add(new LayerState
                {
                    Layer = layer.Layer,
                    ParentId = layer.ParentId,
                    Enabled = layer.Enabled,
                    Opacity = layer.Opacity,
                    Transform = layer.Transform,
                    Effects = new List<MiplEffect>(layer.Effects)
                });
            }
            foreach (var mask in _masks)
            {
                copy._masks[mask.Key] = mask.Value;
            }
            return copy;
        }

        public MiplImageProcessor GetCopyProcessorForPreview(List<string> noRenderEffectsNames)
        {
            var copy = GetCopyProcessor();
            foreach (var layer in copy._layers)
            {
                layer.Effects.RemoveAll(e => noRenderEffectsNames?.Contains(e.Name) == true);
            }
            return copy;
        }

        public CopyProcessorData GetLooksProcessor(Size looksPreviewsFitSize)
        {
            var copy = GetCopyProcessor();
            return new CopyProcessorData
            {
                Processor = copy,
                Layers = copy.TopLayers.Select(l => new CopyProcessorLayer(l.Layer)).ToList(),
                cropSetting = _cropSetting
            };
        }

        #endregion

        public void Dispose()
        {
        }
    }
}
