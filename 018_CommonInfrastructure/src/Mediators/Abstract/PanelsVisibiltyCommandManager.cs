/*
 * Groups the command mediators that a derived class supplies for showing and hiding panels,
 * dialogs and HSL channel views, plus one for changing the background. Like the other managers
 * here, it contains only abstract properties with public getters and protected setters. A subclass
 * therefore creates and owns the instances, and consumers can only read them.
 */
using Common.Infrastructure.Mediators.Base;
using System.Windows.Media;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PanelsVisibiltyCommandManager
    {
        public abstract CommandMediator PanelsVisibilityChange { get; protected set; }
        public abstract CommandMediator PresetsPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator RightPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator LeftPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator ImageAttributesPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator InfoPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator EditPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator LibraryPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator FiltersPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator SearchDialogVisibilityChange { get; protected set; }
        public abstract CommandMediator LayersPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator HistoharmPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator ImageInfoVisibilityChange { get; protected set; }
        public abstract CommandMediator HSLSetHueVisible { get; protected set; }
        public abstract CommandMediator HSLSetSaturationVisible { get; protected set; }
        public abstract CommandMediator HSLSetLuminanceVisible { get; protected set; }
        /// <summary>
        /// Unlike the visibility toggles above, this mediator is typed with a SolidColorBrush from
        /// System.Windows.Media, so it carries a brush argument with the command.
        /// </summary>
        public abstract ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; }



    }


}
