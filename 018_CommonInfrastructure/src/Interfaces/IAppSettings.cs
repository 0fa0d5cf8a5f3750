/*
 * Holds application settings: read-write flags, the app icon URI and the default preset group id,
 * read-only file extensions and the default preset name, and nested processing settings.
 */
using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IAppSettings
    {
        bool IsRawDevelopApplyInLoadImage { get; set; }

        bool IsRightPanelNavigationExtended { get; set; }

        bool IsClearPresetPreviews { get; set; }

        bool IsBackgroundSelectionDisabled { get; set; }

        IProcessingSettings ProcessingSettings { get; }

        Uri AppIconUri { get; set; }

        int DefaultPresetGroupId { get; set; }

        string PresetExtensionWithDot { get; }

        string PresetExtension { get; }

        string TemplateExtension { get; }

        string TemplateCollectionExtension { get; }

        string AssetsCollectionExtension { get; }

        string DefaultPresetName { get; }

        /// <summary>
        /// The withDot flag defaults to true, alongside the separate PresetExtension and
        /// PresetExtensionWithDot properties.
        /// </summary>
        string GetPresetExtension(bool withDot = true);
    }
}
