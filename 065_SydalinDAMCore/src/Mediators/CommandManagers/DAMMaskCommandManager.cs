/*
 * Supplies the base manager's mask commands, each a parameterless mediator created with the object
 * and replaceable only from inside the class hierarchy.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMMaskCommandManager : MaskCommandManager
    {
        public override CommandMediator ClearMask { get; protected set; } = new CommandMediator();
        public override CommandMediator InvertMask { get; protected set; } = new CommandMediator();
        public override CommandMediator FillMask { get; protected set; } = new CommandMediator();
        public override CommandMediator CopyMask { get; protected set; } = new CommandMediator();
        public override CommandMediator PasteMask { get; protected set; } = new CommandMediator();
        /// <summary>
        /// Show, hide and switch are three distinct instances, so the toggle is its own command and
        /// not a call to the show or hide command.
        /// </summary>
        public override CommandMediator ShowMask { get; protected set; } = new CommandMediator();
        public override CommandMediator HideMask { get; protected set; } = new CommandMediator();
        public override CommandMediator SwitchMaskVisibility { get; protected set; } = new CommandMediator();
    }
}
