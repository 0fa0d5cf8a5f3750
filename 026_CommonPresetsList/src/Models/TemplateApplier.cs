/*
 * Applies one preset folder to the current image. When the preset uses locked tools and the
 * matching setting does not allow applying without them, the locked tools dialog is shown first.
 * The constructor fixes the preset location once. Each ApplyTemplate call checks the locked tools
 * again and stores the result in a field that the execution step reads. The application itself
 * runs on a thread-pool task.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Sydalin.DAM.Core.Settings;
using Common.Infrastructure.Logics.Loggers;

namespace Common.PresetsList.Models;
public class TemplateApplier
{
    private readonly IImageComposerStorage _composerStorage;
    private readonly IDAMSettings _damSettings;
    private readonly INavigationManager _navigationManager;
    private readonly IInstrumentCollapser _instrumentCollapser;
    private readonly ILockedToolsHelper _lockedToolsHelper;
    private readonly ILockedToolsDialog _lockedToolsDialog;

    private ImageProcessing.Primitives.PresetSettings _presetSettings;
    private bool _presetHasLockedTools;

    public TemplateApplier(IImageComposerStorage composerStorage,
        INavigationManager navigationManager, IInstrumentCollapser instrumentCollapser,
        IDAMSettings damSettings, ILockedToolsHelper lockedToolsHelper, ILockedToolsDialog lockedToolsDialog,
        string path, string directoryName)
    {
        _composerStorage = composerStorage;
        _navigationManager = navigationManager;
        _instrumentCollapser = instrumentCollapser;
        _damSettings = damSettings;
        _lockedToolsDialog = lockedToolsDialog;
        _lockedToolsHelper = lockedToolsHelper;

        // The parent of the preset directory becomes the settings directory, with the Windows
        // extended-length path prefix added, and the folder name becomes the preset folder. The
        // amount stored here is 1; ApplyTemplateExecute builds fresh settings with the caller's
        // amount.
        var presetInfo = new DirectoryInfo(Path.Combine(path, directoryName));
        _presetSettings = new ImageProcessing.Primitives.PresetSettings(
            "\\\\?\\" + presetInfo.Parent?.FullName,
            presetInfo.Name, 1);
    }

    public bool ApplyTemplate(float amount)
    {
        var applied = true;
        // Which setting is consulted depends on the locked tool type: Sydalin tools read one flag,
        // other types read another.
        var toolType = _lockedToolsHelper.GetPresetLockedToolsType(_presetSettings);
        // Stored before execution because ApplyTemplateExecute reads it, including when the dialog
        // runs it later as a callback.
        _presetHasLockedTools = _lockedToolsHelper.HasLockedTool(toolType);
        bool alwaysApplyPro;
        if (toolType == ToolType.Sydalin)
            alwaysApplyPro = _damSettings.AlwaysApplyWithoutProOnPreset;
        else
            alwaysApplyPro = _damSettings.AlwaysApplyWithoutProFeatureOnPreset;

        if (_presetHasLockedTools && !alwaysApplyPro)
        {
            // The dialog receives the execution as a callback, and the caller gets whatever the
            // dialog returns; without the dialog the result is true.
            applied = _lockedToolsDialog.Show(LockedToolsDialogType.General, 
                () => ApplyTemplateExecute(amount), toolType);
        }
        else
        {
            ApplyTemplateExecute(amount);
        }

        return applied;
    }

    private void ApplyTemplateExecute(float amount)
    {
        if (!string.IsNullOrEmpty(_presetSettings.Directory) && !string.IsNullOrEmpty(_presetSettings.PresetFolder))
        {
            // Unsupported tools are passed along only when the preset has locked tools; otherwise
            // an empty list is passed.
            var lockedTools =
                _presetHasLockedTools ?
                    _lockedToolsHelper.GetNotSupportedTools()
                :
                    new List<string>();
            var presetSettings = new ImageProcessing.Primitives.PresetSettings(_presetSettings.Directory, _presetSettings.PresetFolder, amount);
            try
            {
                // In extended tools mode, brush mode is exited and the last expanded instrument is
                // collapsed without awaiting, so both may still be running when the preset is
                // applied.
                if (_navigationManager.IsInExtendedToolsMode())
                {
                    _navigationManager.ExitBrushModeAsync().DontAwait();
                    _instrumentCollapser.CollapseLastExpandedAsync().DontAwait();
                }
                // Exceptions inside the task are logged there, because the outer catch only sees
                // failures in the navigation calls and in starting the task.
                System.Threading.Tasks.Task.Run(() =>
                {
                    try
                    {
                        _composerStorage.CurrentImageComposer?.ApplyWhitePreset(presetSettings, lockedTools);
                    }
                    catch (Exception ex)
                    {
                        Log.Error("Error while applying white preset", ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Log.Error("Error during template applying", ex);
            }
        }

    }
}
