/*
 * Groups the CommandMediator instances for switching panels, views and HSL channels into one
 * abstract type, so callers can reach each mediator through this base without knowing the concrete
 * subclass. Each member is a read-only abstract property that a subclass must supply, and the
 * class holds no state or logic of its own.
 */
using Common.Infrastructure.Mediators.Base;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PanelsVisibilityCommandManager
    {
        public abstract CommandMediator PanelsVisibilityChange { get; }

        public abstract CommandMediator PresetsPanelVisibilityChange { get; }

        public abstract CommandMediator RightPanelVisibilityChange { get; }

        public abstract CommandMediator FilmStripVisibilityChange { get; }

        public abstract CommandMediator ImageAttributesPanelVisibilityChange { get; }

        public abstract CommandMediator InfoPanelVisibilityChange { get; }

        public abstract CommandMediator ShowEdit { get; }

        public abstract CommandMediator ShowLibrary { get; }

        public abstract CommandMediator ShowTemplates { get; }

        public abstract CommandMediator ShowExport { get; }

        public abstract CommandMediator FiltersPanelVisibilityChange { get; }

        public abstract CommandMediator SearchDialogVisibilityChange { get; }

        public abstract CommandMediator LayersPanelVisibilityChange { get; }

        public abstract CommandMediator HistogramPanelVisibilityChange { get; }

        public abstract CommandMediator ImageInfoVisibilityChange { get; }

        /// <summary>
        /// These three mediators handle the hue, saturation and luminance channels of HSL one by
        /// one.
        /// </summary>
        public abstract CommandMediator HSLSetHueVisible { get; }

        public abstract CommandMediator HSLSetSaturationVisible { get; }

        public abstract CommandMediator HSLSetLuminanceVisible { get; }
    }
}
