/*
 * Supplies a new mediator for each compare, zoom and full-screen command the base content command
 * manager declares, each created once with the instance.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMContentCommandManager : ContentCommandManager
    {
        /// <summary>
        /// The setters are protected, so only a subclass can replace these mediators after
        /// construction.
        /// </summary>
        public override CommandMediator Compare { get; protected set; } = new CommandMediator();
        public override CommandMediator QuickCompare { get; protected set; } = new CommandMediator();
        public override CommandMediator ZoomIn { get; protected set; } = new CommandMediator();
        public override CommandMediator ZoomOut { get; protected set; } = new CommandMediator();
        public override CommandMediator FullScreen { get; protected set; } = new CommandMediator();
        public override CommandMediator FitToScreen { get; protected set; } = new CommandMediator();
        public override CommandMediator Zoom100 { get; protected set; } = new CommandMediator();
        public override CommandMediator ChangeZoomMode { get; protected set; } = new CommandMediator();
        public override CommandMediator SwitchZoomMode { get; protected set; } = new CommandMediator();
    }
}
