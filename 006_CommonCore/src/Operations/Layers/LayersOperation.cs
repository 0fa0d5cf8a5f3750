/*
 * Each class is a small command that stores its arguments and forwards them to one
 * IProcessingExtended call when executed. The commands cover layers, effects, filters, masks,
 * transforms, export and printing. Commands deriving from ProcessingOperation do their work in
 * Execute and return nothing. Those deriving from ProcessingOperationWaitable<T> implement
 * ExecuteOperation and hand back a T. Most commands use null checks, so a null manager makes them
 * do nothing: value-returning ones yield null and the bool ones still yield true. A few call the
 * manager directly and need it non-null. Layer, effect and filter ids are passed through
 * unchanged.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels.Parameters;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.Operations.Layers
{
    /// <summary>
    /// Adds an adjustment layer with the given id, optionally after another layer. The bool result
    /// is always true, even when the manager is null.
    /// </summary>
    internal class AddAdjustmentLayerOperation : ProcessingOperationWaitable<bool>
    {
        public uint NewLayerID { get; set; }
        public uint? InsertAfterLayerID { get; set; }

        public AddAdjustmentLayerOperation(uint id, uint? insertAfterLayerID = null)
        {
            NewLayerID = id;
            InsertAfterLayerID = insertAfterLayerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended operationManager)
        {
            // A null InsertAfterLayerID selects the overload without a position. Any other value,
            // including 0, is passed as the layer to insert after.
            if (InsertAfterLayerID == null)
            {
                operationManager?.AddAdjustmentLayer(NewLayerID);

            }
            else
            {
                operationManager?.AddAdjustmentLayer(NewLayerID, InsertAfterLayerID.Value);
            }
            return true;
        }
    }

    /// <summary>
    /// Adds an effect to an adjustment layer, then replays those of its parameters whose value or
    /// optional data differ from their defaults.
    /// </summary>
    internal class AddEffectOperation : ProcessingOperation
    {
        public uint AdjustmentLayerID { get; set; }
        public uint EffectID { get; set; }
        public string EffectName { get; set; }
        public IMiplImage Image { get; set; }
        public IList<EffectDTO> Parameters { get; set; }

        public AddEffectOperation(IMiplImage image, uint adjustmentLayerID, uint effectID, string effectName, IEnumerable<EffectDTO> parameters = null)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            EffectName = effectName;
            Image = image;
            // Copies the given sequence into a new list, so later changes to the caller's
            // collection do not alter which parameters are applied. A null sequence becomes an
            // empty list, and then only the effect itself is added.
            Parameters = new List<EffectDTO>(parameters ?? new List<EffectDTO>());
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
                return;

            // The effect is added before the loop because every parameter call below targets this
            // same AdjustmentLayerID and EffectID.
            processingManager.AddEffect(Image, AdjustmentLayerID, EffectID, EffectName);

            for (var i = 0; i < Parameters.Count; ++i)
            {
                var parameter = Parameters[i];
                // Parameters still at their default are skipped, so only changed values are sent.
                // For example, a parameter with Value 0 and Default 0 sends nothing here.
                if (!parameter.Value.Equals(parameter.Default))
                {
                    processingManager.SetEffectParameter(AdjustmentLayerID, EffectID, parameter.ParamName, parameter.GetValue());
                }
                // Value and optional data are checked independently, so a single parameter can
                // lead to two calls on the manager.
                if (parameter.OptionalData != parameter.OptionalDataDefault)
                {
                    // Only the lookup curve and the two histogram curve types are forwarded.
                    // Optional data of any other type is ignored even when it differs from its
                    // default.
                    switch (parameter.OptionalDataType)
                    {
                        case Infrastructure.Enums.OptionalDataTypes.LutCurve:
                        case Infrastructure.Enums.OptionalDataTypes.HistogramDataForDarkPixelsCurve:
                        case Infrastructure.Enums.OptionalDataTypes.HistogramDataForLightPixelsCurve:
                            processingManager.SetParameterOptionalData(AdjustmentLayerID, EffectID, parameter.ParamName, parameter.OptionalData);
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds a filter under a parent layer, either as its first child or through the manager's
    /// default AddFilterLayer placement.
    /// </summary>
    internal class AddFilterLayerOperation : ProcessingOperation
    {
        public uint ParentLayerID { get; set; }
        public bool IsFirstChild { get; set; }
        public uint FilterID { get; set; }

        public AddFilterLayerOperation(uint parentID, uint filterID, bool isFirstChild = false)
        {
            ParentLayerID = parentID;
            FilterID = filterID;
            IsFirstChild = isFirstChild;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // IsFirstChild defaults to false in the constructor, so the plain AddFilterLayer call
            // is used unless the caller asks otherwise.
            if (IsFirstChild)
            {
                processingManager?.AddFilterLayerFirstChild(ParentLayerID, FilterID);
            }
            else
            {
                processingManager?.AddFilterLayer(ParentLayerID, FilterID);
            }
        }
    }

    /// <summary>
    /// Adds an image layer with placement options taken from AddImageLayerParameters. The
    /// parameters object must be non-null, since the constructor reads its members.
    /// </summary>
    public class AddImageLayerAfterLayerOperation : ProcessingOperation
    {
        public IMiplImage MiplImage { get; set; }
        public uint NewLayerID { get; set; }
        private AddLayerParameters AddLayerParameters { get; set; }

        public AddImageLayerAfterLayerOperation(uint layerId, AddImageLayerParameters parameters)
        {
            MiplImage = parameters.MiplImage;
            NewLayerID = layerId;
            // Packs the layer to insert after, the crop inversion flag, the mapping mode and the
            // rotation flag into one AddLayerParameters, which is sent together with the image.
            AddLayerParameters = new AddLayerParameters(parameters.LayerAfterId, parameters.DoInvertCrop, parameters.ImageMappingMode, parameters.IgnoreRotation);
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // With no placement parameters the command falls back to a plain adjustment layer with
            // the same id and no image.
            if (AddLayerParameters == null)
            {
                processingManager?.AddAdjustmentLayer(NewLayerID);
                return;
            }

            processingManager?.AddImageLayer(MiplImage, NewLayerID, AddLayerParameters);
        }
    }

    /// <summary>
    /// Adds an image layer using the manager's default placement. The bool result is always true.
    /// </summary>
    internal class AddImageLayerOperation : ProcessingOperationWaitable<bool>
    {
        public uint NewLayerID { get; set; }
        public IMiplImage MiplImage { get; set; }

        public AddImageLayerOperation(IMiplImage miplImage, uint id)
        {
            NewLayerID = id;
            MiplImage = miplImage;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.AddImageLayer(MiplImage, NewLayerID);
            return true;
        }
    }

    /// <summary>
    /// Asks the manager to create a mask on the adjustment layer, passing Value unchanged as the
    /// float argument.
    /// </summary>
    public class CreateMaskWithSizeOperation : ProcessingOperation
    {
        public uint AdjustmentLayerID { get; set; }
        public float Value { get; set; }

        public CreateMaskWithSizeOperation(uint adjustmentLayerID, float value)
        {
            AdjustmentLayerID = adjustmentLayerID;
            Value = value;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.CreateMaskWithSize(AdjustmentLayerID, Value);
        }
    }

    /// <summary>
    /// Erases on the given layer with the chosen inpaint method and returns the image the manager
    /// produces, or null when there is no manager.
    /// </summary>
    internal class EraseOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private ImageInpaintMethodEnum _inpaintMethod;

        private uint OperateOnLayerID { get; set; }

        public EraseOperation(uint operateOnLayerID, ImageInpaintMethodEnum inpaintMethod)
        {
            OperateOnLayerID = operateOnLayerID;
            _inpaintMethod = inpaintMethod;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.Erase(OperateOnLayerID, _inpaintMethod);
        }
    }

    /// <summary>
    /// Exports the listed layers with the given export and processor settings, then invokes the
    /// callback.
    /// </summary>
    internal class ExportLayeredImageOperation : ProcessingOperation
    {
        private MiplExportParameters _parameters;
        private ImageProcessorSettingsWrapper _imageProcessorSettings;
        private List<ILayer> _layers;
        private System.Action _callback;

        public ExportLayeredImageOperation(MiplExportParameters parameters, ImageProcessorSettingsWrapper imageProcessorSettings, List<ILayer> layers, System.Action callback)
        {
            _parameters = parameters;
            _imageProcessorSettings = imageProcessorSettings;
            _layers = layers;
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ExportImage(_parameters, _imageProcessorSettings, _layers);
            // The callback runs after ExportImage returns, and also when the manager is null, so
            // callers hear back even when nothing was exported. If ExportImage throws, the
            // callback does not run.
            _callback?.Invoke();
        }
    }

    /// <summary>
    /// Requests the current image at the given System.Drawing.Size, whose width and height are
    /// integers. Returns null when there is no manager.
    /// </summary>
    internal class GetCurrentImageOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private Size ImageSize { get; set; }
        public GetCurrentImageOperation(Size imageSize)
        {
            ImageSize = imageSize;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.GetCurrentImage(ImageSize);
        }
    }

    /// <summary>
    /// Takes no arguments and returns the manager's luminosity mask, or null without a manager.
    /// </summary>
    public class GetLuminosityMaskOperation : ProcessingOperationWaitable<IMiplMaskImage>
    {
        protected override IMiplMaskImage ExecuteOperation(IProcessingExtended processingManager)
        {
            return processingManager?.GetLuminosityMask();
        }
    }

    /// <summary>
    /// Returns the manager's suggested parameter list for one effect on an adjustment layer, or
    /// null without a manager.
    /// </summary>
    public class GetSuggestedParametersOperation: ProcessingOperationWaitable<List<IMiplParameter>>
    {
        public uint AdjustmentLayerID { get; set; }
        public uint EffectID { get; set; }

        public GetSuggestedParametersOperation(uint adjustmentLayerID, uint effectID)
        {
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
        }

        protected override List<IMiplParameter> ExecuteOperation(IProcessingExtended processingManager)
        {
           return processingManager?.GetSuggestedParameters(AdjustmentLayerID, EffectID);
        }
    }

    /// <summary>
    /// Returns a nullable matrix for one layer, passing the MatrixForDoc flag through unchanged as
    /// the second argument.
    /// </summary>
    public class GetTransformMatrixOperation : ProcessingOperationWaitable<Matrix?>
    {
        public uint LayerID { get; set; }
        private bool MatrixForDoc { get; set; }

        public GetTransformMatrixOperation(uint id, bool matrixForDoc)
        {
            LayerID = id;
            MatrixForDoc = matrixForDoc;
        }

        protected override Matrix? ExecuteOperation(IProcessingExtended processingManager)
        {
            // Unlike most commands here, the manager is called without a null check, so it must be
            // non-null.
            return processingManager.GetTransformMatrix(LayerID, MatrixForDoc);
        }
    }

    /// <summary>
    /// Marks one layer as needing a reblend. The explicit early return gives the same no-op on a
    /// null manager as the null-conditional calls elsewhere.
    /// </summary>
    internal class LayerNeedReblendOperation : ProcessingOperation
    {
        private readonly uint _layerID;

        public LayerNeedReblendOperation(uint layerID)
        {
            _layerID = layerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
            {
                return;
            }
            
            processingManager.SetLayerNeedReblend(_layerID);
        }
    }

    /// <summary>
    /// Passes both filter ids unchanged. The manager decides how FilterID is placed relative to
    /// MoveOverFilterID.
    /// </summary>
    internal class MoveFilterOperation : ProcessingOperation
    {
        public uint FilterID { get; set; }

        public uint MoveOverFilterID { get; set; }

        public MoveFilterOperation(uint filterID, uint moveOverFilterID)
        {
            FilterID = filterID;
            MoveOverFilterID = moveOverFilterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.MoveFilter(FilterID, MoveOverFilterID);
        }
    }

    /// <summary>
    /// Passes both layer ids unchanged. The manager decides how LayerID is placed relative to
    /// MoveOverLayerID.
    /// </summary>
    internal class MoveLayerOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }

        public uint MoveOverLayerID { get; set; }

        public MoveLayerOperation(uint layerID, uint moveOverLayerID)
        {
            LayerID = layerID;
            MoveOverLayerID = moveOverLayerID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.MoveLayer(LayerID, MoveOverLayerID);
        }
    }

    /// <summary>
    /// Prepares an erase over a rectangle of an image of the given size and returns the manager's
    /// image, or null without a manager.
    /// </summary>
    internal class PrepareEraseOperation : ProcessingOperationWaitable<IMiplImage>
    {
        private Size ImageSize { get; set; }

        private Rectangle ImageRect { get; set; }

        public PrepareEraseOperation(Rectangle imageRect, Size imageSize)
        {
            ImageSize = imageSize;
            ImageRect = imageRect;
        }

        protected override IMiplImage ExecuteOperation(IProcessingExtended processingManager)
        {
            // The third argument is always true for this command. Rectangle and size are passed in
            // the same order the constructor takes them.
            return processingManager?.PrepareErase(ImageRect, ImageSize, true);
        }
    }

    /// <summary>
    /// Prepares a layer transform from separate foreground and background processor settings plus
    /// flip and rotate info. Returns the resulting TransformImages, or null without a manager.
    /// </summary>
    public class PrepareTransformOperation : ProcessingOperationWaitable<TransformImages>
    {
        private readonly ImageProcessorSettingsWrapper _bkgSettings;
        private readonly ImageProcessorSettingsWrapper _frgSettings;
        private readonly FlipRotateInfo _flipRotateInfo;
        private uint LayerID { get; set; }

        public PrepareTransformOperation(uint layerID, ImageProcessorSettingsWrapper foregroundSettings, ImageProcessorSettingsWrapper backgroundSettings, FlipRotateInfo flipRotateInfo)
        {
            LayerID = layerID;
            _frgSettings = foregroundSettings;
            _bkgSettings = backgroundSettings;
            _flipRotateInfo = flipRotateInfo;
        }

        protected override TransformImages ExecuteOperation(IProcessingExtended processingManager)
        {
            // The constructor takes foreground before background, and the same order is kept here:
            // _frgSettings, then _bkgSettings.
            return processingManager?.PrepareTransform(LayerID, _frgSettings, _bkgSettings, _flipRotateInfo);
        }
    }

    /// <summary>
    /// Fetches the current cropped image as a BitmapSource and hands it to the callback.
    /// </summary>
    public class PrintOperation : ProcessingOperation
    {
        private System.Action<BitmapSource> _callback;

        public PrintOperation(System.Action<BitmapSource> callback)
        {
            _callback = callback;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // Each step of this chain is dereferenced directly, so a null manager or a null
            // intermediate result throws before the callback runs.
            var bitmapSource = processingManager.GetCurrentCroppedImage().GetImage().GetData();
            _callback?.Invoke(bitmapSource);
        }
    }

    /// <summary>
    /// Asks the manager to remove the layers above LayerID, passing only that id.
    /// </summary>
    internal class RemoveAllAboveLayerOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }

        public RemoveAllAboveLayerOperation(uint id)
        {
            LayerID = id;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveAllAboveLayer(LayerID);
        }
    }

    /// <summary>
    /// Removes one effect. _layoutID is passed as the first argument of RemoveEffect and _effectID
    /// as the second.
    /// </summary>
    internal class RemoveEffectOperation : ProcessingOperation
    {
        private readonly uint _layoutID;
        private readonly uint _effectID;
        public RemoveEffectOperation(uint layoutID, uint effectID)
        {
            _layoutID = layoutID;
            _effectID = effectID;
        }

        public override void Execute(IProcessingExtended operationManager)
        {
            // There is no null check here, so the manager must be non-null.
            operationManager.RemoveEffect(_layoutID, _effectID);   
        }
    }

    public class RemoveFilterOperation : ProcessingOperation
    {
        public uint FilterID { get; set; }

        public RemoveFilterOperation(uint filterID)
        {
            FilterID = filterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.RemoveFilter(FilterID);
        }
    }

    /// <summary>
    /// Removes a layer by id. The bool result is always true, even when the manager is null.
    /// </summary>
    public class RemoveLayerOperation : ProcessingOperationWaitable<bool>
    {
        public uint LayerID { get; set; }

        public RemoveLayerOperation(uint layerID)
        {
            LayerID = layerID;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.RemoveLayer(LayerID);
            return true;
        }
    }

    /// <summary>
    /// Resets the parameters of one filter through the manager, identified only by FilterID.
    /// </summary>
    public class ResetFilterOperation : ProcessingOperation
    {
        public uint FilterID { get; set; }

        public ResetFilterOperation(uint filterID)
        {
            FilterID = filterID;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.ResetFilterParameters(FilterID);
        }
    }

    /// <summary>
    /// Sets a layer's blend mode, passing the id and the MiplBlendMode unchanged.
    /// </summary>
    public class SetBlendModeOperation: ProcessingOperation
    {
        public uint LayerID { get; set; }
        public MiplBlendMode BlendMode { get; set; }

        public SetBlendModeOperation(uint layerID, MiplBlendMode blendMode)
        {
            LayerID = layerID;
            BlendMode = blendMode;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetBlendMode(LayerID, BlendMode);
        }
    }

    /// <summary>
    /// Hands the manager a map from uint keys to images in one call.
    /// </summary>
    internal class SetEffectContextOperation : ProcessingOperation
    {
        private readonly Dictionary<uint, IMiplImage> _pairs;
        public SetEffectContextOperation(Dictionary<uint, IMiplImage> pairs)
        {
            // The dictionary is stored by reference, so entries changed before execution are what
            // the manager receives.
            _pairs = pairs;
        }
        public override void Execute(IProcessingExtended operationManager)
        {
            // There is no null check here, so the manager must be non-null.
            operationManager.SetEffectContext(_pairs);
        }
    }

    /// <summary>
    /// Sets one float parameter of an effect, optionally clearing the manager's cache first. The
    /// effect name is kept only for the trace message.
    /// </summary>
    public class SetEffectParameterOperation : ProcessingOperation
    {
        private readonly string _effectName;
        public uint AdjustmentLayerID { get; set; }
        public uint EffectID { get; set; }
        public string ParameterName { get; set; }
        public float NewValue { get; set; }
        public bool ClearCache { get; set; }

        public SetEffectParameterOperation(uint adjustmentLayerID, uint effectID, string parameterName, float newValue, string effectName, bool clearCache = false)
        {
            _effectName = effectName;
            AdjustmentLayerID = adjustmentLayerID;
            EffectID = effectID;
            ParameterName = parameterName;
            NewValue = newValue;
            ClearCache = clearCache;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // Clearing happens before the new value is set. This call has no null check, so
            // ClearCache set to true requires a non-null manager.
            if (ClearCache)
            {
                processingManager.ClearCache();
            }
            processingManager?.SetEffectParameter(AdjustmentLayerID, EffectID, ParameterName, NewValue);
        }

        public override string GetTraceMessage()
        {
            // The value is cast to int, truncating toward zero. NewValue 12.7 on parameter Radius
            // of effect Blur gives "SetEffectParameter-Blur-Radius-12", and -0.5 gives 0.
            return $"SetEffectParameter-{_effectName}-{ParameterName}-{(int)NewValue}";
        }
    }

    /// <summary>
    /// Sets the filters amount of one layer. The amount is stored as a double and narrowed to float
    /// on execution.
    /// </summary>
    internal class SetFiltersAmountOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public double FiltersAmount { get; set; }
       
        public SetFiltersAmountOperation(uint id, double amount)
        {
            LayerID = id;
            FiltersAmount = amount;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            // The cast to float can lose precision; for example, 0.1 becomes the nearest float,
            // about 0.100000001.
            processingManager?.SetFiltersAmount(LayerID, (float) FiltersAmount);
        }
    }

    /// <summary>
    /// Passes the image data to the manager's SetImageAsOriginal.
    /// </summary>
    internal class SetImageAsOriginalOperation : ProcessingOperation
    {
        public MiplImageData MiplImageData { get; set; }

        public SetImageAsOriginalOperation(MiplImageData miplImageData)
        {
            MiplImageData = miplImageData;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageAsOriginal(MiplImageData);
        }
    }

    /// <summary>
    /// Sets how a layer's image is mapped, passing the mapping mode and the rotation flag
    /// unchanged.
    /// </summary>
    public class SetImageMappingModeOperation : ProcessingOperation
    {
        public ImageMappingModes ImageMappingMode { get; set; }
        public uint LayerId { get; set; }

        public bool IgnoreRotation { get; set; }
    
        public SetImageMappingModeOperation(uint layerId, ImageMappingModes imageMappingMode, bool ignoreRotation)
        {
            LayerId = layerId;
            ImageMappingMode = imageMappingMode;
            IgnoreRotation = ignoreRotation;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetImageMappingMode(LayerId, ImageMappingMode, IgnoreRotation);
        }
    }

    /// <summary>
    /// Enables or disables one layer. Does nothing without a manager.
    /// </summary>
    public class SetLayerEnableOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }

        public bool IsLayerEnable { get; set; }

        public SetLayerEnableOperation(uint layerID, bool isLayerEnable)
        {
            LayerID = layerID;
            IsLayerEnable = isLayerEnable;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            if (processingManager == null)
            {
                return;
            }

            processingManager.SetLayerEnabled(LayerID, IsLayerEnable);
        }
    }

    /// <summary>
    /// Sets one layer's opacity. The value is stored as a double and narrowed to float when sent,
    /// with the same precision loss as the filters amount.
    /// </summary>
    public class SetLayerOpacityOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }

        public double Opacity { get; set; }

        public SetLayerOpacityOperation(uint id, double opacity)
        {
            LayerID = id;
            Opacity = opacity;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetLayerOpacity(LayerID, (float)Opacity);
        }
    }

    /// <summary>
    /// Sets a layer mask from a compressed byte list. The list is held by reference, so its
    /// contents at execution time are what is sent.
    /// </summary>
    public class SetMaskOperation : ProcessingOperation
    {
        private uint _layerID;
        private List<byte> _compressedMask;

        public SetMaskOperation(uint layerID, List<byte> compressedMask)
        {
            _layerID = layerID;
            _compressedMask = compressedMask;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetMask(_layerID, _compressedMask);
        }
    }

    /// <summary>
    /// Sets optional data on an effect parameter, either one named value or a batch given as a
    /// dictionary.
    /// </summary>
    public class SetOptionalDataParameterOperation : ProcessingOperation
    {
        private readonly Dictionary<string, object> _parameters;
        private readonly uint _adjustmentLayerId;
        private readonly uint _effectId;
        private readonly string _parameterName;
        private readonly object _newOptionalData;

        public SetOptionalDataParameterOperation(uint adjustmentLayerId, uint effectId, string parameterName, object newOptionalData)
        {
            _adjustmentLayerId = adjustmentLayerId;
            _effectId = effectId;
            _parameterName = parameterName;
            _newOptionalData = newOptionalData;
        }
  
        /// <summary>
        /// The batch constructor first chains to the single-value one with a null name and null
        /// data, then stores the dictionary, which Execute checks first.
        /// </summary>
        public SetOptionalDataParameterOperation(uint adjustmentLayerId, uint effectId, Dictionary<string, object> parameters)
            : this(adjustmentLayerId, effectId, null, null)
        {
            _parameters = parameters;
        }
        
        public override void Execute(IProcessingExtended processingManager)
        {
            // A non-null dictionary selects the batch overload. A null dictionary falls through to
            // the single-value call with whatever name and data were stored.
            if (_parameters != null)
            {
                processingManager?.SetParameterOptionalData(_adjustmentLayerId, _effectId, _parameters);
            }
            else
            {
                processingManager?.SetParameterOptionalData(_adjustmentLayerId, _effectId, _parameterName, _newOptionalData);
            }
        }

        public override string GetTraceMessage()
        {
            // The batch form joins pairs as key:value separated by comma and space, so {Curve: 5,
            // Mode: 1} gives "SetOptionalData-Curve:5, Mode:1". The single form gives, for
            // example, "SetOptionalData-Curve-5".
            var @params = _parameters != null ? string.Join(", ", _parameters.Select(x => $"{x.Key}:{x.Value}")) : $"{_parameterName}-{_newOptionalData}";
            return $"SetOptionalData-{@params}";
        }
    }

    /// <summary>
    /// Passes the chosen overlay pixels type to the manager.
    /// </summary>
    public class SetOverlayPixelsTypeOperation :ProcessingOperation
    {
        public OverlayPixelsTypeEnum OverlayPixelsType { get; set; }

        public SetOverlayPixelsTypeOperation(OverlayPixelsTypeEnum pixelsType)
        {
            OverlayPixelsType = pixelsType;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetOverlayPixelsType(OverlayPixelsType);
        }
    }

    /// <summary>
    /// Turns the cold pixels display on or off through the manager.
    /// </summary>
    public class SetShowColdPixelsOperation : ProcessingOperation
    {
        public bool Show { get; set; }

        public SetShowColdPixelsOperation(bool show)
        {
            Show = show;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetShowColdPixels(Show);
        }
    }

    /// <summary>
    /// Turns the hot pixels display on or off through the manager.
    /// </summary>
    public class SetShowHotPixelsOperation : ProcessingOperation
    {
        public bool Show { get; set; }

        public SetShowHotPixelsOperation(bool show)
        {
            Show = show;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetShowHotPixels(Show);
        }
    }

    /// <summary>
    /// Sets a layer's affine transform from the given wrapper, passing it unchanged.
    /// </summary>
    public class SetTransformMatrixOperation : ProcessingOperation
    {
        public uint LayerID { get; set; }
        public AffineTransformWrapper TransformWrapper { get; set; }

        public SetTransformMatrixOperation(uint id, AffineTransformWrapper transformWrapper)
        {
            LayerID = id;
            TransformWrapper = transformWrapper;
        }

        public override void Execute(IProcessingExtended processingManager)
        {
            processingManager?.SetTransformMatrix(LayerID, TransformWrapper);
        }
    }

    /// <summary>
    /// Sets a layer mask from an uncompressed mask image. It uses the SetMask overload that takes
    /// IMiplMaskImage, not the byte list used by SetMaskOperation. The result is always true.
    /// </summary>
    public class SetUncompressedMaskOperation : ProcessingOperationWaitable<bool>
    {
        private readonly uint _layerID;
        private readonly IMiplMaskImage _mask;

        public SetUncompressedMaskOperation(uint layerID, IMiplMaskImage mask)
        {
            _layerID = layerID;
            _mask = mask;
        }

        protected override bool ExecuteOperation(IProcessingExtended processingManager)
        {
            processingManager?.SetMask(_layerID, _mask);
            return true;
        }
    }
}
