/*
 * Carries the settings for creating an image layer through a chain of constructors: the HistoryId
 * overload goes to the compression overload, which goes to the full one with FillImage mapping.
 */
using System;
using MiplWrapper;

namespace Common.Core.DataModels.Parameters
{
    /// <summary>
    /// An image layer to insert after LayerAfterId; HistoryId is set when the layer is restored
    /// from history.
    /// </summary>
    public class AddImageLayerParameters
    {
        /// <summary>
        /// HistoryId is set only here; the other constructors leave it null.
        /// </summary>
        public AddImageLayerParameters(IMiplImage miplImage, string layerName, string cacheNameImageFile, uint layerAfterId, Guid historyId)
            : this(miplImage, layerName, cacheNameImageFile, layerAfterId)
        {
            HistoryId = historyId;
        }

        /// <summary>
        /// Fixes the mapping mode at FillImage; only the full constructor lets callers choose
        /// another mode.
        /// </summary>
        public AddImageLayerParameters(IMiplImage miplImage, string layerName, string cacheNameImageFile, uint layerAfterId,
            bool doInvertCrop = false, bool ignoreRotation = false, bool compressData = false)
            : this(miplImage, layerName, cacheNameImageFile, layerAfterId, ImageMappingModes.FillImage, doInvertCrop, ignoreRotation)
        {
            // CompressData is set only by this constructor, so a call through the HistoryId
            // overload leaves it false.
            CompressData = compressData;
        }

        public AddImageLayerParameters(IMiplImage miplImage, string layerName, string cacheNameImageFile, uint layerAfterId,
            ImageMappingModes imageMappingMode, bool doInvertCrop, bool ignoreRotation)
        {
            MiplImage = miplImage;
            LayerName = layerName;
            CacheNameImageFile = cacheNameImageFile;
            LayerAfterId = layerAfterId;
            ImageMappingMode = imageMappingMode;
            DoInvertCrop = doInvertCrop;
            IgnoreRotation = ignoreRotation;
        }

        public IMiplImage MiplImage { get; }
        public string LayerName { get; }
        public string CacheNameImageFile { get; }
        public uint LayerAfterId { get; }
        public Guid? HistoryId { get; }
        public ImageMappingModes ImageMappingMode { get; }
        public bool DoInvertCrop { get; }
        public bool IgnoreRotation { get; }
        public bool CompressData { get; }
    }
}
