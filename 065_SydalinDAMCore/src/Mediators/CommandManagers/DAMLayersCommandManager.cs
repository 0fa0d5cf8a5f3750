/*
 * Fills in the base manager's layer commands with one parameterless mediator each, created with
 * the object. The setters are protected, so only the class hierarchy can swap them.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMLayersCommandManager : LayersCommandManager
    {
        public override CommandMediator Add { get; protected set; } = new CommandMediator();
        public override CommandMediator AddImage { get; protected set; } = new CommandMediator();
        public override CommandMediator AddStamped { get; protected set; } = new CommandMediator();
        public override CommandMediator MergeVisible { get; protected set; } = new CommandMediator();
        public override CommandMediator MergeAll { get; protected set; } = new CommandMediator();
    }
}
