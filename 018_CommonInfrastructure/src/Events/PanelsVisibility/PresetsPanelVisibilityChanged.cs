/*
 * Prism event that publishes a bool visibility flag for the presets panel.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class PresetsPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
