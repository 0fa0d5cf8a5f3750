/*
 * Immutable settings built once from GDI+ colours and two file extensions: the colours are
 * converted to WPF colours at construction, and each extension is also wrapped in a one-item list
 * of supported extensions.
 */
using System.Collections.Generic;
using System.Drawing;
using Common.Infrastructure.Interfaces;
using MediaColor = System.Windows.Media.Color;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Colours and preset file extensions of the processing; without a curves colour the curves
    /// use the histogram background.
    /// </summary>
    public class ProcessingSettings : IProcessingSettings
    {
        public ProcessingSettings(Color histogramBackground, string presetFileExtension, string presetGroupFileExtension, Color? curvesBackground)
        {
            HistogramBackground = ToMediaColor(histogramBackground);
            // A null curves colour falls back to the histogram colour, so both properties then
            // hold the same colour.
            CurvesBackground = ToMediaColor(curvesBackground ?? histogramBackground);
            PresetFileExtension = presetFileExtension;
            PresetGroupFileExtension = presetGroupFileExtension;
            // Each list starts with exactly the one extension given; the lists themselves are
            // mutable, so callers can add more entries to them.
            SupportedPresetFileExtensions = new List<string> { presetFileExtension };
            SupportedPresetPackExtensions = new List<string> { presetGroupFileExtension };
        }

        public List<string> SupportedPresetFileExtensions { get; }
        public List<string> SupportedPresetPackExtensions { get; }
        public MediaColor HistogramBackground { get; }
        public MediaColor CurvesBackground { get; }
        public string PresetFileExtension { get; }
        public string PresetGroupFileExtension { get; }

        private static MediaColor ToMediaColor(Color color)
        {
            return MediaColor.FromArgb(color.A, color.R, color.G, color.B);
        }
    }
}
