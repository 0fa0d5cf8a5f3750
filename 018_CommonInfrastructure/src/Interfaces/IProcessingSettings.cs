/*
 * Exposes preset file and pack extensions as lists, single preset and preset group extensions, and
 * the background colors for the histogram and curves views.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace Common.Infrastructure.Interfaces
{
    public interface IProcessingSettings
    {
        List<string> SupportedPresetFileExtensions { get; }

        List<string> SupportedPresetPackExtensions { get; }

        Color HistogramBackground { get; }

        Color CurvesBackground { get; }

        string PresetFileExtension { get; }

        string PresetGroupFileExtension { get; }
    }
}
