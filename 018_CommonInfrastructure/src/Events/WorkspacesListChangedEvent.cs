/*
 * Prism event with no payload, so subscribers receive only the notification itself.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class WorkspacesListChangedEvent : PubSubEvent
    {
    }
}
