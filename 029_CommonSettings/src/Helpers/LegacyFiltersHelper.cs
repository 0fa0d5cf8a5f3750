/*
 * Knows a fixed set of retired filters with their replacement notes, and records through the
 * common settings which of them the user has been shown. SetLegacyFilterSeen stores a filter once
 * and raises LegacyFilterSeen, and IsLegacyFilterSeen reads the stored set back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Settings.Helpers
{
    public class LegacyFiltersHelper : ILegacyFiltersHelper
    {
        private readonly ICommonSettings _settings;
        /// <summary>
        /// Read from settings on every access rather than cached, so it reflects additions made
        /// elsewhere; a null set counts as nothing seen below.
        /// </summary>
        private IReadOnlySet<FilterType> _seenLegacyFilters => _settings.GetLegacyFiltersSeen();

        private readonly Dictionary<FilterType, string> _legacyFilters =
            new Dictionary<FilterType, string>
            {
                { FilterType.FaceAI, "The old version of the tool is no longer supported. Try Bokeh AI instead." },
                { FilterType.SkinAI, "The old version of the tool is no longer supported. Try the updated Skin AI tool instead." },
                { FilterType.BodyAI, "The old version of the tool is no longer supported. Try the updated Face AI tool instead." },
                { FilterType.Light, "The old version of the tool is no longer supported. Try Light Depth instead, offering the same lighting effect with improved results." },
            };
            

        public event Action<FilterType> LegacyFilterSeen;

        public LegacyFiltersHelper(ICommonSettings settings)
        {
            _settings = settings;
        }

        public string GetLegacyFilterDescription(FilterType filter)
        {
            // The stored English text goes through Translate before it is returned.
            return _legacyFilters.GetValueOrDefault(filter).Translate();
        }

        public bool IsLegacyFilter(FilterType filter)
        {
            return _legacyFilters.Keys.Contains(filter);
        }

        public bool IsLegacyFilterSeen(FilterType filter)
        {
            return _seenLegacyFilters?.Contains(filter) ?? false;
        }

        public void SetLegacyFilterSeen(FilterType filter)
        {
            // A filter already in the stored set is neither added again nor announced. Settings
            // are updated before the event fires, so handlers already see the filter as seen.
            if (!IsLegacyFilterSeen(filter))
            {
                _settings.AddLegacyFilterSeen(filter);
                LegacyFilterSeen?.Invoke(filter);
            }
        }
    }
}
