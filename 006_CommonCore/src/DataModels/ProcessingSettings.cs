using System.Collections.Generic;
using System.Drawing;
using Common.Core.Interfaces.Settings;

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
            HistogramBackground = histogramBackground;
            CurvesBackground = curvesBackground ?? histogramBackground;
            PresetFileExtension = presetFileExtension;
            PresetGroupFileExtension = presetGroupFileExtension;
            SupportedPresetFileExtensions = new List<string> { presetFileExtension };
            SupportedPresetPackExtensions = new List<string> { presetGroupFileExtension };
        }

        public List<string> SupportedPresetFileExtensions { get; }
        public List<string> SupportedPresetPackExtensions { get; }
        public Color HistogramBackground { get; }
        public Color CurvesBackground { get; }
        public string PresetFileExtension { get; }
        public string PresetGroupFileExtension { get; }
    }
}
