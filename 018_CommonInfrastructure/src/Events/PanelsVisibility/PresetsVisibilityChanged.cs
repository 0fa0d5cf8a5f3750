/*
 * Prism event whose bool payload reports the presets panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility;

public class PresetsVisibilityChanged : PubSubEvent<bool>
{
}
