/*
 * Supplies the base manager's visibility commands. There is one parameterless mediator per panel
 * or dialog, one for all panels together, three for the HSL channels, and one that carries a brush
 * for the background. Every mediator is created with the object and can only be replaced from
 * inside the class hierarchy.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;
using System.Windows.Media;

namespace Sydalin.DAM.Core.Mediators.CommandManagers
{
    public class DAMPanelsVisibilityCommandManager : PanelsVisibiltyCommandManager
    {
        /// <summary>
        /// Covers all panels as one command; the per-panel commands below are separate mediators.
        /// </summary>
        public override CommandMediator PanelsVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator PresetsPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator RightPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator LeftPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator ImageAttributesPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator InfoPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator EditPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator LibraryPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator FiltersPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator SearchDialogVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator LayersPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator HistoharmPanelVisibilityChange { get; protected set; } = new CommandMediator();
        public override CommandMediator ImageInfoVisibilityChange { get; protected set; } = new CommandMediator();
        /// <summary>
        /// These three are set-visible commands rather than change commands, one for each HSL
        /// channel.
        /// </summary>
        public override CommandMediator HSLSetHueVisible { get; protected set; } = new CommandMediator();
        public override CommandMediator HSLSetSaturationVisible { get; protected set; } = new CommandMediator();
        public override CommandMediator HSLSetLuminanceVisible { get; protected set; } = new CommandMediator();
        /// <summary>
        /// This is the only command with an argument: a WPF SolidColorBrush, passed on as it is.
        /// </summary>
        public override ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; } = new ParametricCommandMediator<SolidColorBrush>();
    }
}
