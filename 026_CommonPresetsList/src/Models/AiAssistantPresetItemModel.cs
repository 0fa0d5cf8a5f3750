/*
 * Represents a preset item whose previews come from the AI assistant preview manager instead of
 * the manager ordinary items get. The constructor forwards every other dependency to the base
 * model. In the slot where the factory gives ordinary items their preview manager, it passes null.
 * Preview generation and retrieval are therefore overridden to delegate to the injected assistant
 * manager.
 */
using System.IO.Abstractions;
using System.Threading;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.PresetsList.Models.PresetPreview.Cache;
using Sydalin.DAM.Core.Settings;

namespace Common.PresetsList.Models;
internal class AiAssistantPresetItemModel : NewPresetItemModel
{
    /// <summary>
    /// Injected by the factory and shared by every AI assistant item it creates.
    /// </summary>
    private readonly IAiAssistantPresetPreviewManager _aiAssistantPresetPreviewManager;
    public AiAssistantPresetItemModel(string name, string uuid, IPresetsStorage presetsStorage,
        IDirectoryInfo directoryInfo, INavigationManager navigationManager,
        IInstrumentCollapser instrumentCollapser, IImageComposerStorage composerStorage,
        IDAMSettings damSettings, ILockedToolsHelper lockedToolsHelper, ILockedToolsDialog lockedToolsDialog,
        IAiAssistantPresetPreviewManager aiAssistantPresetPreviewManager)
        : base(name, uuid, presetsStorage, directoryInfo, navigationManager,
        instrumentCollapser, composerStorage, damSettings, lockedToolsHelper, lockedToolsDialog, null)
    {
        _aiAssistantPresetPreviewManager = aiAssistantPresetPreviewManager;
    }

    public override void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, Common.ImageProcessing.Primitives.PresetSettings presetSettings, CancellationToken cancellationToken,
        bool isNeedUpdateInCache)
    {
        _aiAssistantPresetPreviewManager.GeneratePreview(presetPreviewGenerator, presetSettings, cancellationToken, isNeedUpdateInCache);
    }

    public override IPreviewImage GetPresetPreviewImage(Common.ImageProcessing.Primitives.PresetSettings presetSettings)
    {
        // With BasePresetPreviewManager, true means the cached preview is wrapped once, then
        // disposed and its entry emptied, so each read consumes it.
        return _aiAssistantPresetPreviewManager.GetPresetPreviewImage(presetSettings, true);
    }
}
