/*
 * Supplies the base manager's tool-selection commands, one parameterless mediator per tool plus a
 * clipping toggle. Each is created with the object and can only be replaced from inside the class
 * hierarchy.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMToolsCommandManager : ToolsCommandManager
    {
        public override CommandMediator Brush { get; protected set; } = new CommandMediator();
        public override CommandMediator Crop { get; protected set; } = new CommandMediator();
        public override CommandMediator Move { get; protected set; } = new CommandMediator();
        public override CommandMediator Gradient { get; protected set; } = new CommandMediator();
        public override CommandMediator Radial { get; protected set; } = new CommandMediator();
        public override CommandMediator CloneNStamp { get; protected set; } = new CommandMediator();
        public override CommandMediator Erase { get; protected set; } = new CommandMediator();
        public override CommandMediator Transform { get; protected set; } = new CommandMediator();
        public override CommandMediator ColorPicker { get; protected set; } = new CommandMediator();
        /// <summary>
        /// The clipping toggle sits among the tool selections and, like them, takes no argument.
        /// </summary>
        public override CommandMediator ShowHideClipping { get; protected set; } = new CommandMediator();
    }
}
