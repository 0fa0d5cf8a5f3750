using Common.Core.Interfaces.History;
using Common.Localizer.Helpers;

namespace Sydalin.Core.Providers
{
    /// <summary>
    /// History step names for removing filters, in the form of the other filter steps.
    /// </summary>
    public class HistoryStepNamesProvider : IHistoryStepNamesProvider
    {
        public string GetDeleteFilterText(string deletedFilterName)
        {
            return string.Format(TranslatorExtension.Translate("{0}: Deleted Filter"), deletedFilterName);
        }

        public string DeleteAllFiltersText(string layerName)
        {
            return string.Format(TranslatorExtension.Translate("{0}: Deleted All Filters"), layerName);
        }
    }
}
