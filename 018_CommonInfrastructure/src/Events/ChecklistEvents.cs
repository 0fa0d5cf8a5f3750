/*
 * Groups Prism pub-sub events for checklist progress; only EffectUpdated carries a payload naming
 * the effect and parameter, the others signal without data.
 */
using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events;

public static class ChecklistEvents
{
    public class EffectUpdated : PubSubEvent<EffectUpdatedArgs>
    {
    }

    public class AdjustmentPasted : PubSubEvent
    {
    }

    public class ImageExported : PubSubEvent
    {
    }

    public class ExportedToPsPlugin : PubSubEvent
    {
    }
}
