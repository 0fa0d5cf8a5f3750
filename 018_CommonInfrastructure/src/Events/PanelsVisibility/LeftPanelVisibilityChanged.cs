/*
 * Prism event that publishes a bool visibility flag for the left panel.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility
{
    public class LeftPanelVisibilityChanged : PubSubEvent<bool>
    {
    }
}
