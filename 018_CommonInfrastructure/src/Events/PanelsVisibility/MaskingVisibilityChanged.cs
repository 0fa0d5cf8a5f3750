/*
 * Prism event whose bool payload reports the masking panel's visibility.
 */
using Prism.Events;

namespace Common.Infrastructure.Events.PanelsVisibility;

public class MaskingVisibilityChanged : PubSubEvent<bool>
{
}
