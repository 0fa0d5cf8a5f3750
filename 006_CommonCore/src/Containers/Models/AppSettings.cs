/*
 * Holds application settings in memory and works out preset file extensions. The processing
 * settings are set once in the constructor, and every other setting is a plain auto-property that
 * callers fill in. The extension depends only on ApplicationHelper.IsSydalin.
 * PresetExtensionWithDot, PresetExtension and DefaultPresetName all derive from
 * GetPresetExtension, so they change together.
 */
using System;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;

namespace Common.Core.Containers.Models
{
    public class AppSettings : IAppSettings
    {
		public AppSettings(DataModels.ProcessingSettings processingSettings)
		{
			ProcessingSettings = processingSettings;
		}

		public bool IsRawDevelopApplyInLoadImage { get; set; }
        public bool IsRightPanelNavigationExtended { get; set; }
        public bool IsClearPresetPreviews { get; set; }

        public bool IsBackgroundSelectionDisabled { get; set; }

		public IProcessingSettings ProcessingSettings { get; }
		public Uri AppIconUri { get; set; }
		public int DefaultPresetGroupId { get; set; }

		public string GetPresetExtension(bool withDot = true)
		{
			// For example, with IsSydalin false, withDot true gives ".sal" and withDot false gives
			// "sal".
			var dot = withDot ? "." : string.Empty;

			if (ApplicationHelper.IsSydalin)
			{
				return dot + "lmp";
			}

			return dot + "sal";
		}

		public string PresetExtensionWithDot => GetPresetExtension();
		public string PresetExtension => GetPresetExtension(false);
		public string TemplateExtension { get; set; }
		public string TemplateCollectionExtension { get; set; }
		public string AssetsCollectionExtension { get; set; }

		/// <summary>
		/// File name of the preset inside its folder, as the presets storage writes it.
		/// </summary>
		public string DefaultPresetName => "preset" + PresetExtensionWithDot;
    }
}
