/*
 * Prism UTM event whose parameterless Publish sends UtmEventsEnum.None.
 */
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Events;

public class UtmPubSubEvent:Prism.Events.PubSubEvent<UtmEventsEnum>
{
    public void Publish()
    {
        Publish(UtmEventsEnum.None);
    }
}
