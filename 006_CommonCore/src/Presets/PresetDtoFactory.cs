/*
 * Builds preset DTOs from a document's current layer. It clones the layer's filter group without
 * its dcp filter, keeps the masks that are ready, fills in the preset fields and returns a further
 * clone.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Files.Helpers;
using Common.Infrastructure.Enums;
using System.Linq;

namespace Common.Core.Presets
{
    public class PresetDtoFactory : IPresetDtoFactory
    {
        private readonly ILayersManager _layersManager;
        private readonly INumberGeneratorService _numberGenerator;
        
        public PresetDtoFactory(ILayersManager layersManager, INumberGeneratorService numberGenerator)
        {
            _layersManager = layersManager;
            _numberGenerator = numberGenerator;
        }

        #region IPresetDtoFactory members

        /// <summary>
        /// Returns null when there is no current layer, or when that layer is not found in the
        /// document's layer list.
        /// </summary>
        public IFiltersGroupDTO CreateNewPreset(IImageDocument document, string newPresetName)
        {
            var currentLayer = document.CurrentLayer;
            if (currentLayer == null)
            {
                return null;
            }

            var presetDto = CloneFiltersGroupForNewPreset(document, currentLayer.ID);
            if (presetDto == null)
            {
                return null;
            }

            foreach (var filter in presetDto.Filters)
            {
                // Filters with no mask state, or with mask history that is not ready for caching,
                // keep their mask state as is.
                if (filter.MaskState == System.Guid.Empty || !filter.MaskHistoryInfo.IsReadyForCaching)
                {
                    continue;
                }

                //We would like to save masks info if it different from original and after it has processed
                if (filter.IsMaskExists)
                {
                    // An existing mask is stored in the cache resources under its state, so the
                    // preset can find it later.
                    document.CacheManager.AddMaskToResources(filter.MaskState, filter.Mask);
                    continue;
                }

                // A ready mask state with no mask behind it is reset to empty for both state
                // values.
                filter.SetMaskStateFromHistory(System.Guid.Empty, System.Guid.Empty);
            }

            var name = NamingHelper.ReplaceIllegalChartersInPath(newPresetName);
            presetDto.Name = name;
            presetDto.IdGroup = 2;
            presetDto.Amount = currentLayer.Opacity;
            presetDto.IsFavorite = false;
            presetDto.Uuid = _numberGenerator.GetNextGUID();
            // A new preset has been last applied as itself, so both ids match.
            presetDto.LastAppliedPresetUuid = presetDto.Uuid;

            // The returned clone is separate from the DTO edited above.
            return presetDto.Clone();
        }

        /// <summary>
        /// The clone lets the dcp filter be removed without touching the layer's own group. Only
        /// the first dcp filter found is removed.
        /// </summary>
        public IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID)
        {
            var layer = document.Layers.Find(x => x.ID == layerID);
            if (layer == null)
            {
                return null;
            }

            var filtersGroup = layer.FiltersGroup.Clone();
            var dcp = filtersGroup.Filters.FirstOrDefault(x => x.FilterType == FilterType.dcp);
            if (dcp != null)
            {
                filtersGroup.Remove(dcp);
            }

            return filtersGroup;
        }

        /// <summary>
        /// Blanks the optional data of the dcp effect that the layers manager picks for this preset
        /// and the layer's raw flag. Nothing happens if there is none.
        /// </summary>
        private void RemoveDcp(IFiltersGroupDTO preset, ILayer layer)
        {
            var effect = _layersManager.GetDcpEffect(preset, layer.IsRaw);

            if (effect == null)
            {
                return;
            }

            effect.OptionalData = string.Empty;
            effect.OptionalDataInfo = string.Empty;
        }

        #endregion
    }
}
