/*
 * Processing settings: supported preset file and pack extensions, the preset and group extensions,
 * and the histogram and curves background colors.
 */
using System.Collections.Generic;
using System.Drawing;

namespace Common.Core.Interfaces.Settings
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
