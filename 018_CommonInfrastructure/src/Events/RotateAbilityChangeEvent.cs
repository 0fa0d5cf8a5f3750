using Prism.Events;

namespace Common.Infrastructure.Events;

/// <summary>
/// The payload tells whether the image may be rotated now.
/// </summary>
public class RotateAbilityChangeEvent : PubSubEvent<bool>
{
}
