/*
 * Builds one command manager of each kind and hands them out as properties of the DAM mediator
 * container. Most managers are made in field initializers when the container is built. The
 * panels-visibility manager is made on its first read and kept after that. Because the history and
 * files properties read private fields, state set through DamFilesCommands is seen through
 * FilesCommands too. DAMContainer sets the NewCatalog handler through DamFilesCommands.
 */
using Common.Infrastructure.Mediators.Abstract;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Mediators.CommandManagers;

namespace Sydalin.DAM.Core.Containers
{
    /// <summary>
    /// Registered once at start; serves both the shared and the catalog commands. The history and
    /// files commands are the same instances under their shared and catalog names.
    /// </summary>
    public class DAMCommandMediatorContainer : IDAMCommandMediatorContainer
    {
        /// <summary>
        /// Both HistoryCommands and DamHistoryCommands return this field. Giving each property its
        /// own initializer would split handlers between two objects.
        /// </summary>
        private readonly DAMHistoryCommandManager _historyCommands = new DAMHistoryCommandManager();
        private readonly DAMFilesCommandManager _filesCommands = new DAMFilesCommandManager();
        /// <summary>
        /// Null until PanelsVisibilityCommands is first read, then returned on every later read.
        /// </summary>
        private PanelsVisibiltyCommandManager _panelsVisibilityCommands;

        public BatchCommandManager BatchCommands { get; } = new DAMBatchCommandManager();
        public ContentCommandManager ContentCommands { get; } = new DAMContentCommandManager();
        public FilesCommandManager FilesCommands => _filesCommands;
        public HistoryCommandManager HistoryCommands => _historyCommands;
        public ModesCommandManager ModesCommands { get; } = new DAMModesCommandManager();
        public ToolsCommandManager ToolsCommands { get; } = new DAMToolsCommandManager();
        public LayersCommandManager LayersCommands { get; } = new DAMLayersCommandManager();
        public MaskCommandManager MaskCommands { get; } = new DAMMaskCommandManager();
        public ImageCommandManager ImageCommands { get; } = new DAMImageCommandManager();
        /// <summary>
        /// Made on first use: its background command names a WPF type.
        /// </summary>
        public PanelsVisibiltyCommandManager PanelsVisibilityCommands => _panelsVisibilityCommands ??= new DAMPanelsVisibilityCommandManager();
        public PresetsCommandManager PresetsCommands { get; } = new DAMPresetsCommandManager();

        public GalleryCommandManager GalleryCommands { get; } = new DAMGalleryCommandManager();
        public AttributesCommandManager AttributesCommands { get; } = new AttributesCommandManager();
        public NodeCommandManager NodeCommands { get; } = new NodeCommandManager();
        /// <summary>
        /// Typed as DAMHistoryCommandManager, so callers reach its members without a cast.
        /// </summary>
        public DAMHistoryCommandManager DamHistoryCommands => _historyCommands;
        public DAMFilesCommandManager DamFilesCommands => _filesCommands;
        public EducationCenterCommandManager EducationCenterCommands { get; } = new EducationCenterCommandManager();
    }
}
