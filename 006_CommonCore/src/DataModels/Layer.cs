/*
 * Models one document layer and the identifiers that track its edits. Every public constructor
 * chains to the three-argument one, which sets the defaults and fresh HistoryId and State Guids.
 * Edits call ChangeState or ChangeMaskState to get new Guids, while history restore sets saved
 * Guids through the SetXFromHistory methods. Copy clones the object memberwise and then replaces
 * the filters group, develop parameters and preset amounts with copies. SetImageSource keeps
 * ImageSource, IsRaw and LayerImageType consistent with each other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Models;
using Common.Localizer.Helpers;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Image;
using Common.Infrastructure.Models.FlipRotate;
using MiplWrapper;

namespace Common.Core.DataModels
{
    /// <summary>
    /// A layer of the document: an image layer with its texture, or an adjustment layer; each has
    /// a filters group, blend mode, opacity, mask and transform. State changes with every edit.
    /// </summary>
    public class Layer : ILayer
    {
        /// <summary>
        /// Used only by GetMaxImageSize, and through it by GetThumbnail.
        /// </summary>
        private readonly IImageSizeCalculator _imageSizeCalculator;
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        /// <summary>
        /// Set only by the first constructor; layers built any other way report false.
        /// </summary>
        private bool _isSyntheticTexture;

        /// <summary>
        /// An image layer holding the given image, e.g. the document's first layer.
        /// </summary>
        public Layer(uint id, string name, string cacheNameImageFile, IFiltersGroupFactory filtersGroupFactory,
            IImageSizeCalculator imageSizeCalculator, IMiplImage image, bool isHidden, bool isBaseLayer, bool isSyntheticTexture)
            : this(imageSizeCalculator, filtersGroupFactory, image)
        {
            ID = id;
            Name = name;
            CacheNameImageFile = cacheNameImageFile;
            IsHidden = isHidden;
            IsBaseLayer = isBaseLayer;
            _isSyntheticTexture = isSyntheticTexture;
        }

        /// <summary>
        /// An adjustment layer named by its display number ("Layer 3").
        /// </summary>
        public Layer(uint id, int displayNumber, IFiltersGroupFactory filtersGroupFactory, IImageSizeCalculator imageSizeCalculator)
            : this(imageSizeCalculator, filtersGroupFactory, null)
        {
            ID = id;
            DisplayNumber = displayNumber;
            Name = "Layer".Translate() + " " + displayNumber;
            // LayerType is get-only, so this constructor overrides the Image value set by the base
            // constructor.
            LayerType = LayerTypeEnum.Adjustments;
        }

        public Layer(uint id, AddImageLayerParameters parameters, IFiltersGroupFactory filtersGroupFactory, IImageSizeCalculator imageSizeCalculator)
            : this(imageSizeCalculator, filtersGroupFactory, parameters.MiplImage)
        {
            ID = id;
            Name = parameters.LayerName;
            CacheNameImageFile = parameters.CacheNameImageFile;
            ImageMappingMode = parameters.ImageMappingMode;
            // Replaces the Jpeg, RAW or None type that SetImageSource picked from the image.
            if (parameters.CompressData)
            {
                LayerImageType = LayerImageTypeEnum.CompressedData;
            }
        }

        public Layer(IImageSizeCalculator imageSizeCalculator, IFiltersGroupFactory filtersGroupFactory, IMiplImage image)
        {
            _imageSizeCalculator = imageSizeCalculator;
            _filtersGroupFactory = filtersGroupFactory;
            // With a null factory FiltersGroup stays null; Copy handles that with ?.
            FiltersGroup = filtersGroupFactory?.CreateFiltersGroupDTO();
            LayerType = LayerTypeEnum.Image;
            // A null image gives LayerImageType None and IsRaw false.
            SetImageSource(image);
            Opacity = 1d;
            FiltersAmount = 1d;
            BlendMode = MiplBlendMode.Normal;
            LayerEnabled = LayerEnabledEnum.Enabled;
            TransformMatrix = Matrix.Identity;
            DevelopParameters = new DevelopParameters();
            LayerPresetAmounts = new Dictionary<string, double>();
            MaskHistoryInfo = new MaskHistoryInfo();
            // New Guids make every new layer distinct for history and change tracking. MaskState
            // is left at Guid.Empty.
            HistoryId = Guid.NewGuid();
            State = Guid.NewGuid();
        }

        public uint ID { get; private set; }
        public string Name { get; set; }
        public int DisplayNumber { get; }
        public LayerTypeEnum LayerType { get; }
        public LayerImageTypeEnum LayerImageType { get; private set; }
        public bool IsPresetChanged { get; set; }
        public IFiltersGroupDTO FiltersGroup { get; set; }
        public string WorkspaceIdentifier { get; private set; }
        public bool IsWorkspaceChanged { get; set; }
        public bool IsRaw { get; private set; }
        public bool IsBaseLayer { get; }
        public double FiltersAmount { get; set; }
        public BitmapSource ImageMask { get; set; }
        public IMiplImage ImageSource { get; private set; }
        public string CacheNameImageFile { get; private set; }
        public bool IsOriginalTextureModyfied { get; private set; }
        public ImageMappingModes ImageMappingMode { get; set; }
        public DevelopParameters DevelopParameters { get; set; }
        public Matrix TransformMatrix { get; set; }
        public Dictionary<string, double> LayerPresetAmounts { get; set; }
        public List<byte> Mask { get; set; }
        /// <summary>
        /// A null mask and an empty mask both count as no mask.
        /// </summary>
        public bool IsMaskExists => Mask != null && Mask.Count > 0;
        public double Opacity { get; set; }
        public MiplBlendMode BlendMode { get; set; }
        public bool IsBlendModeChanged { get; set; }
        public LayerEnabledEnum LayerEnabled { get; set; }
        public Guid State { get; private set; }
        public bool IsMaskCached { get; private set; }
        public Guid HistoryId { get; private set; }
        public bool IsHidden { get; private set; }
        public bool HasImage => ImageSource != null;
        public Guid MaskState { get; private set; }
        public Guid TiledImageDataState { get; private set; }
        public Guid HistoryMaskName { get; set; }
        public MaskHistoryInfo MaskHistoryInfo { get; set; }

        public void SetImageSourceForInitialLayer(IMiplImage image, string cacheNameImageFile)
        {
            // Unlike PresetCreated, this does not change State.
            SetImageSource(image);
            CacheNameImageFile = cacheNameImageFile;
        }

        public void SetWorkspaceId(string workspaceId)
        {
            WorkspaceIdentifier = workspaceId;
        }

        public void SetHistoryId(Guid historyId)
        {
            HistoryId = historyId;
        }

        public void ChangeState()
        {
            // Any new Guid marks the layer as changed; comparing State values shows whether it was
            // edited.
            State = Guid.NewGuid();
        }

        public void SetStateFromHistory(Guid state)
        {
            // Takes the saved value instead of a new one, so State matches the Guid recorded in
            // the history step.
            State = state;
        }

        /// <summary>
        /// A new mask state is not cached yet.
        /// </summary>
        public void ChangeMaskState()
        {
            MaskState = Guid.NewGuid();
            IsMaskCached = false;
        }

        public void SetMaskCachedFlag()
        {
            IsMaskCached = true;
        }

        public void SetMaskStateFromHistory(Guid maskState, Guid cachedMaskName)
        {
            MaskState = maskState;
            HistoryMaskName = cachedMaskName;
            // An empty Guid as the cached name means no cached mask, so IsMaskCached becomes
            // false.
            IsMaskCached = cachedMaskName != Guid.Empty;
        }

        public void SetLayerOriginalTextureModyfied()
        {
            IsOriginalTextureModyfied = true;
        }

        public bool GetIsSyntheticTexture()
        {
            return _isSyntheticTexture;
        }

        /// <summary>
        /// The preset now applied to the layer: its filters are no longer changed by hand.
        /// </summary>
        public void PresetCreated(IFiltersGroupDTO preset)
        {
            FiltersGroup = preset;
            IsPresetChanged = false;
            // The filters group has been replaced, so the layer gets a new State.
            ChangeState();
        }

        public Size GetImageSize()
        {
            // A layer without an image reports Size.Empty.
            return ImageSource?.GetSize() ?? Size.Empty;
        }

        public Size GetMaxImageSize(Size size, in int maxWidth, in int maxHeight)
        {
            return _imageSizeCalculator.GetMaxImageSize(size, maxWidth, maxHeight);
        }

        public BitmapSource GetThumbnail(Size size, FlipRotateInfo flipRotateInfo)
        {
            // The image is scaled to fit the requested box. When there is no ImageSource, the ?.
            // chain gives null, and that null goes to the flip-rotate helper.
            var image = ImageSource?.GetImage(GetMaxImageSize(GetImageSize(), size.Width, size.Height)).GetData();
            return FlipRotateHelper.ApplyFlipRotateTransform(image, flipRotateInfo);
        }

        /// <summary>
        /// Turns the stored mask preview by the last flip or rotation; the thumbnail is drawn with the
        /// full state on each request.
        /// </summary>
        public void FlipRotateImagePreview(FlipRotateInfo info)
        {
            // Only the difference is applied, because ImageMask already carries the earlier flips
            // and rotations.
            ImageMask = FlipRotateHelper.ApplyFlipRotateTransform(ImageMask, new FlipRotateInfo(info.FlipRotateDiff));
        }

        public ILayer Copy(uint copyId)
        {
            // The copy gets this layer's own image object, not a duplicate of it.
            return Copy(copyId, ImageSource, CacheNameImageFile);
        }

        /// <summary>
        /// A copy under a new id with the given image; filters group and settings are copied.
        /// </summary>
        public ILayer Copy(uint copyId, IMiplImage image, string pathToResource)
        {
            // MemberwiseClone copies every field. References not replaced below, such as Mask,
            // MaskHistoryInfo and ImageMask, stay shared with the source.
            var copy = (Layer)MemberwiseClone();
            copy.ID = copyId;
            // Goes through SetImageSource, so IsRaw and LayerImageType follow the passed image.
            // This replaces a CompressedData type taken from the source.
            copy.SetImageSource(image);
            copy.CacheNameImageFile = pathToResource;
            copy.FiltersGroup = (IFiltersGroupDTO)FiltersGroup?.Clone();
            copy.DevelopParameters = (DevelopParameters)DevelopParameters?.Clone();
            copy.LayerPresetAmounts = new Dictionary<string, double>(LayerPresetAmounts);
            // The copy gets its own HistoryId and State, so history and change tracking do not mix
            // it up with the source.
            copy.HistoryId = Guid.NewGuid();
            copy.ChangeState();
            return copy;
        }

        public object Clone()
        {
            // Keeps the same ID, but through Copy it still gets a new HistoryId and State.
            return Copy(ID, ImageSource, CacheNameImageFile);
        }

        public void Dispose()
        {
            ImageSource?.Dispose();
            // Clearing the reference makes HasImage false and lets a second Dispose pass as a
            // no-op.
            ImageSource = null;
        }

        private void SetImageSource(IMiplImage image)
        {
            ImageSource = image;
            IsRaw = image?.GetIsRaw() ?? false;
            LayerImageType = image == null ? LayerImageTypeEnum.None : IsRaw ? LayerImageTypeEnum.RAW : LayerImageTypeEnum.Jpeg;
        }
    }
}
