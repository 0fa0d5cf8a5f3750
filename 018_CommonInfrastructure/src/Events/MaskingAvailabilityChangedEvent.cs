/*
 * Prism event whose bool payload reports the new masking availability.
 */
using Prism.Events;

namespace Common.Infrastructure.Events;

public class MaskingAvailabilityChangedEvent : PubSubEvent<bool>
{
}
