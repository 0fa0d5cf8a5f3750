/*
 * Groups the command managers into one container with one read-only property per area. The areas
 * are batch, content, files, history, modes, tools, layers, mask, image, panel visibility and
 * presets, so callers reach every command group through a single reference.
 */
using Common.Infrastructure.Mediators.Abstract;

namespace Common.Infrastructure.Mediators
{
    public interface ICommonCommandMediatorContainer
    {
        BatchCommandManager BatchCommands { get; }
        ContentCommandManager ContentCommands { get; }
        FilesCommandManager FilesCommands { get; }
        HistoryCommandManager HistoryCommands { get; }
        ModesCommandManager ModesCommands { get; }
        ToolsCommandManager ToolsCommands { get; }
        LayersCommandManager LayersCommands { get; }
        MaskCommandManager MaskCommands { get; }
        ImageCommandManager ImageCommands { get; }
        PanelsVisibiltyCommandManager PanelsVisibilityCommands { get; }
        PresetsCommandManager PresetsCommands { get; }
    }
}
