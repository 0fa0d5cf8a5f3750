/*
 * Builds preset item models from one shared set of injected services, so callers supply only a
 * name, an identifier and a directory. Ordinary and temporary items receive the general preview
 * manager, and AI assistant items receive the assistant one. Every other dependency is passed to
 * both kinds in the same order.
 */
using System;
using System.IO.Abstractions;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;
using Sydalin.DAM.Core.Settings;

namespace Common.PresetsList.Models;
public class NewPresetItemModelFactory : INewPresetItemModelFactory
{
    private readonly IPresetsStorage _presetsStorage;
    private readonly IImageComposerStorage _composerStorage;
    private readonly INavigationManager _navigationManager;
    private readonly IInstrumentCollapser _instrumentCollapser;
    private readonly IDAMSettings _damSettings;
    private readonly ILockedToolsHelper _lockedToolsHelper;
    private readonly ILockedToolsDialog _lockedToolsDialog;
    /// <summary>
    /// One instance is passed to every ordinary and temporary item this factory creates, so their
    /// previews share a single cache.
    /// </summary>
    private readonly IPresetPreviewManager _presetPreviewManager;
    /// <summary>
    /// Passed only to AI assistant items, in the final constructor argument where ordinary items
    /// get the general manager.
    /// </summary>
    private readonly IAiAssistantPresetPreviewManager _aiAssistantPresetPreviewManager;
    public NewPresetItemModelFactory(IPresetsStorage presetsStorage, IImageComposerStorage composerStorage,
        INavigationManager navigationManager, IInstrumentCollapser instrumentCollapser, IDAMSettings damSettings,
        ILockedToolsHelper lockedToolsHelper, ILockedToolsDialog lockedToolsDialog,
        IPresetPreviewManager presetPreviewManager,
        IAiAssistantPresetPreviewManager aiAssistantPresetPreviewManager)
    {
        _presetsStorage = presetsStorage;
        _composerStorage = composerStorage;
        _navigationManager = navigationManager;
        _instrumentCollapser = instrumentCollapser;
        _damSettings = damSettings;
        _lockedToolsDialog = lockedToolsDialog;
        _lockedToolsHelper = lockedToolsHelper;
        _presetPreviewManager = presetPreviewManager;
        _aiAssistantPresetPreviewManager = aiAssistantPresetPreviewManager;
    }

    /// <summary>
    /// Delegates to CreatePresetItem with a new GUID string as the uuid. Each temporary preset
    /// therefore gets its own identifier and is built as an ordinary item with the general preview
    /// manager.
    /// </summary>
    public INewPresetItemModel CreateTemporaryPreset(string name, IDirectoryInfo directoryInfo)
    {
        return CreatePresetItem(name, Guid.NewGuid().ToString(), directoryInfo);
    }

    /// <summary>
    /// Arguments are passed in the order the base model's constructor expects; the general preview
    /// manager comes last.
    /// </summary>
    public INewPresetItemModel CreatePresetItem(string name, string uuid, IDirectoryInfo directoryInfo)
    {
        return new NewPresetItemModel(name, uuid, _presetsStorage, directoryInfo, _navigationManager,
            _instrumentCollapser, _composerStorage, _damSettings, _lockedToolsHelper, _lockedToolsDialog, _presetPreviewManager);
    }

    /// <summary>
    /// Same arguments as CreatePresetItem except the last, which carries the assistant preview
    /// manager that the AI assistant model keeps for itself.
    /// </summary>
    public INewPresetItemModel CreateAiAssistantPresetItem(string name, string uuid, IDirectoryInfo directoryInfo)
    {
        return new AiAssistantPresetItemModel(name, uuid, _presetsStorage, directoryInfo, _navigationManager,
            _instrumentCollapser, _composerStorage, _damSettings, _lockedToolsHelper, _lockedToolsDialog, _aiAssistantPresetPreviewManager);
    }
}
