using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators
{
    /// <summary>
    /// The shared file commands and the catalog's own: open images and switch to a new catalog
    /// file (the argument is its full path).
    /// </summary>
    public class DAMFilesCommandManager : FilesCommandManager
    {
        public override CommandMediator Save { get; protected set; } = new CommandMediator();
        public override CommandMediator Close { get; protected set; } = new CommandMediator();
        public override CommandMediator Export { get; protected set; } = new CommandMediator();
        public override CommandMediator Print { get; protected set; } = new CommandMediator();
        public override CommandMediator ShareToDevice { get; protected set; } = new CommandMediator();
        public CommandMediator OpenImages { get; } = new CommandMediator();
        public ParametricCommandMediator<string> NewCatalog { get; } = new ParametricCommandMediator<string>();
    }
}
