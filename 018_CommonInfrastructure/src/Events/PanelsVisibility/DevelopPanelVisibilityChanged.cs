/*
 * Prism event whose bool payload reports the develop panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility;

public class DevelopPanelVisibilityChanged : PubSubEvent<bool>
{
}
