using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Template of a filter read from the effects description: names (translated and original,
    /// for normal and raw images), info texts, its effects for normal, image and raw layers, effect
    /// groups and child filters.
    /// </summary>
    public class AdjustmentLayerInfo
    {
        private readonly List<IEffectDTO> _effects;
        private readonly List<IEffectDTO> _effectsImg;
        private readonly List<IEffectDTO> _effectsRaw;

        /// <summary>
        /// imageAfter and effectsGroupsRaw are accepted from the parser but not kept.
        /// </summary>
        public AdjustmentLayerInfo(string infoImageName, string infoDescription, string identifier, string name, string nameRaw,
            string nameOriginal, string nameRawOriginal, FilterType filterType, BitmapSource imageBefore, BitmapSource imageAfter,
            List<IEffectDTO> effects, List<IEffectDTO> effectsImg, List<IEffectDTO> effectsRaw,
            List<EffectsGroup> effectsGroups, List<EffectsGroup> effectsGroupsRaw, List<AdjustmentLayerInfo> child, int order)
        {
            InfoImageName = infoImageName;
            InfoDescription = infoDescription;
            Identifier = identifier;
            Name = name;
            NameRaw = nameRaw;
            NameOriginal = nameOriginal;
            NameRawOriginal = nameRawOriginal;
            FilterType = filterType;
            ImageBefore = imageBefore;
            _effects = effects ?? new List<IEffectDTO>();
            _effectsImg = effectsImg;
            _effectsRaw = effectsRaw;
            EffectsGroups = effectsGroups;
            Child = child;
            Order = order;
        }

        public string InfoImageName { get; }
        public string InfoDescription { get; }
        public string Identifier { get; }
        public string Name { get; }
        public string NameRaw { get; }
        public string NameOriginal { get; }
        public string NameRawOriginal { get; }
        public FilterType FilterType { get; }
        public BitmapSource ImageBefore { get; }
        public List<EffectsGroup> EffectsGroups { get; }
        public List<AdjustmentLayerInfo> Child { get; }
        public int Order { get; }

        /// <summary>
        /// The filter has effects of its own for raw images.
        /// </summary>
        public bool IsRawSpecificFilter()
        {
            return _effectsRaw?.Count > 0;
        }

        /// <summary>
        /// Copies of the template effects for the layer: the raw set for raw images, the image set
        /// for image layers, otherwise the normal set.
        /// </summary>
        public List<IEffectDTO> GetEffects(LayerTypeEnum layerType, bool isRaw)
        {
            var effects = isRaw && IsRawSpecificFilter() ? _effectsRaw
                : layerType == LayerTypeEnum.Image && _effectsImg?.Count > 0 ? _effectsImg
                : _effects;

            return effects.Select(x => (IEffectDTO)x.Clone()).ToList();
        }
    }
}
