using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Sydalin.DAM.Core.Mediators.CommandManagers;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The catalog application's commands: the shared ones and those of the gallery, nodes and
    /// image attributes.
    /// </summary>
    public interface IDAMCommandMediatorContainer : ICommonCommandMediatorContainer
    {
        GalleryCommandManager GalleryCommands { get; }
        AttributesCommandManager AttributesCommands { get; }
        NodeCommandManager NodeCommands { get; }
        DAMHistoryCommandManager DamHistoryCommands { get; }
        DAMFilesCommandManager DamFilesCommands { get; }
        EducationCenterCommandManager EducationCenterCommands { get; }
    }
}
