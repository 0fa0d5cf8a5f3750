/*
 * Describes application-wide settings: feature switches, the app icon, the default preset group,
 * the processing settings and the preset file extension. ProcessingSettings has no setter, so
 * callers cannot replace it through this interface.
 */
using System;
using Common.Core.Interfaces.Settings;
using Common.Infrastructure.Logics;

namespace Common.Core.Containers.Interfaces
{
    public interface IAppSettings
    {
	    bool IsRawDevelopApplyInLoadImage { get; set; }
		bool IsRightPanelNavigationExtended { get; set; }
		bool IsClearPresetPreviews { get; set; }
		
		bool IsBackgroundSelectionDisabled { get; set; }

		Uri AppIconUri { get; set; }
	    int DefaultPresetGroupId { get; set; }

	    IProcessingSettings ProcessingSettings { get; }

	    string GetPresetExtension(bool withDot = true);
	}
}
