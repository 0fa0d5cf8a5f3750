/*
 * Groups effect DTOs under a name, color, group type and advanced flag, all fixed at construction;
 * the effects list starts empty and is filled through AddEffect.
 */
using System.Collections.Generic;

using Common.Core.Enums;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DataModels
{
    public class EffectsGroup
    {
        #region Public Vars

        public string GroupName { get; }

        public string Color { get; }

        public EffectsGroupType GroupType { get; }

        public IList<IEffectDTO> Effects { get; }

        public bool IsAdvanced { get; }

        #endregion

        #region Constructors

        public EffectsGroup(string groupName, EffectsGroupType groupType, string color, bool isAdvanced = false)
        {
            GroupName = groupName;
            GroupType = groupType;
            Color = color;
            IsAdvanced = isAdvanced;
            Effects = new List<IEffectDTO>();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Skips an effect the list already contains, as judged by the list's Equals-based
        /// Contains, so adding the same object twice keeps one entry.
        /// </summary>
        public void AddEffect(IEffectDTO effectName)
        {
            if (!Effects.Contains(effectName))
            {
                Effects.Add(effectName);
            }
        }

        #endregion
    }
}
