/*
 * Holds one filter's data together with two change markers. State gets a fresh Guid on each
 * ChangeState or Reset, and MaskState on each ChangeMaskState. The SetStateFromHistory and
 * SetMaskStateFromHistory methods put back stored Guids instead. Effects are found by ParamName,
 * either one at a time or through the EffectsGroups that list them for a group type. IsMaskCached
 * follows MaskState: ChangeMaskState clears it, SetMaskCachedFlag sets it, and a history restore
 * sets it exactly when a non-empty cached mask name is given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.Core.Enums;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using MiplWrapper;

namespace Common.Core.DTO
{
    /// <summary>
    /// A filter on a layer: its effects, effect groups, sub-filters, blend mode, opacity and mask.
    /// State changes with every edit of the filter; MaskState with every edit of its mask.
    /// </summary>
    public class FilterDTO : IFilterDTO
    {
        /// <summary>
        /// IDs default to 0. Effects always starts empty and SubFilters stays null until set.
        /// </summary>
        public FilterDTO(FilterType filterType, string name, string nameOriginal, int orderNumber, List<EffectsGroup> effectsGroups,
            uint id = 0, uint parentID = 0, bool isHidden = false, uint parentLayerID = 0)
        {
            FilterType = filterType;
            Name = name;
            NameOriginal = nameOriginal;
            OrderNumber = orderNumber;
            // A null group list becomes an empty one, so GetGroupedEffects can always enumerate
            // it.
            EffectsGroups = effectsGroups ?? new List<EffectsGroup>();
            ID = id;
            ParentID = parentID;
            IsHidden = isHidden;
            ParentLayerID = parentLayerID;
            Effects = new List<IEffectDTO>();
            Opacity = 1d;
            BlendMode = MiplBlendMode.Normal;
            LayerEnabled = LayerEnabledEnum.Enabled;
            MaskHistoryInfo = new MaskHistoryInfo();
            // Both Guids are new for each constructed filter. A Clone keeps the original's values.
            HistoryId = Guid.NewGuid();
            State = Guid.NewGuid();
        }

        public uint ID { get; }
        public string Name { get; set; }
        public string NameOriginal { get; }
        public int OrderNumber { get; }
        public FilterType FilterType { get; set; }
        public List<IEffectDTO> Effects { get; set; }
        public List<EffectsGroup> EffectsGroups { get; }
        public IExtendedReadOnlyCollection<IFilterDTO> SubFilters { get; set; }
        public uint ParentID { get; }
        public uint ParentLayerID { get; }
        public bool IsFilterWrapped { get; set; }
        public bool IsFilterUnchangeable { get; set; }
        public BitmapSource ImageMask { get; set; }
        public List<byte> Mask { get; set; }
        /// <summary>
        /// False for both a null list and an empty one.
        /// </summary>
        public bool IsMaskExists => Mask != null && Mask.Count > 0;
        public double Opacity { get; set; }
        public MiplBlendMode BlendMode { get; set; }
        public bool IsBlendModeChanged { get; set; }
        public LayerEnabledEnum LayerEnabled { get; set; }
        public Guid State { get; private set; }
        public bool IsMaskCached { get; private set; }
        public Guid HistoryId { get; }
        public bool IsHidden { get; private set; }
        /// <summary>
        /// Always false for a filter.
        /// </summary>
        public bool HasImage => false;
        public Guid MaskState { get; set; }
        public Guid HistoryMaskName { get; set; }
        public MaskHistoryInfo MaskHistoryInfo { get; set; }

        /// <summary>
        /// All effects for EffectsGroupType.All, otherwise the effects of the groups of that type.
        /// </summary>
        public IList<IEffectDTO> GetGroupedEffects(EffectsGroupType groupType)
        {
            if (groupType == EffectsGroupType.All)
            {
                // This is the live list, not a copy. Changes made to the result change the filter.
                return Effects;
            }

            // Every group of the type adds its effects' names. For example, groups listing "a","b"
            // and "b","c" give a, b, b, c, and the duplicate b is harmless.
            var names = EffectsGroups.Where(g => g.GroupType == groupType)
                .SelectMany(g => g.Effects).Select(e => e.ParamName).ToList();
            // Keeps the filter's own effect objects in Effects order. Names in a group with no
            // matching effect are skipped.
            return Effects.Where(e => names.Contains(e.ParamName)).ToList();
        }

        public IEffectDTO GetEffect(string paramName)
        {
            // Gives null when no effect has that name. If names repeat, the first match wins.
            return Effects.FirstOrDefault(e => e.ParamName == paramName);
        }

        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        public void SetStateFromHistory(Guid state)
        {
            State = state;
        }

        public void SetIsHiddenFilter(bool isHidden)
        {
            IsHidden = isHidden;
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
            // An empty Guid means no cached mask exists for this history step.
            IsMaskCached = cachedMaskName != Guid.Empty;
        }

        /// <summary>
        /// Back to normal blending, full opacity and the default value of every effect.
        /// </summary>
        public void Reset()
        {
            BlendMode = MiplBlendMode.Normal;
            IsBlendModeChanged = false;
            Opacity = 1d;
            // Only EffectDTO instances are reset. Mask, LayerEnabled and IsHidden keep their
            // values.
            foreach (var effect in Effects.OfType<EffectDTO>())
            {
                effect.Value = effect.Default;
                effect.OptionalData = effect.OptionalDataDefault;
                // Each reset effect gets its own new state, and then the filter's state changes
                // once.
                effect.ChangeState();
            }

            ChangeState();
        }

        /// <summary>
        /// Copies the filter with copies of its effects; sub-filters and mask bytes are shared.
        /// </summary>
        public object Clone()
        {
            // EffectsGroups, ImageMask and MaskHistoryInfo are shared with the original, and
            // State, MaskState and HistoryId stay equal to it.
            var clone = (FilterDTO)MemberwiseClone();
            // A new list of effect clones, so values set on the copy's effects do not affect the
            // original.
            clone.Effects = Effects.Select(e => (IEffectDTO)e.Clone()).ToList();
            return clone;
        }
    }
}
