/*
 * Prism pub-sub event that carries a SolidColorBrush payload from publishers to subscribers.
 */
using System.Windows.Media;
using Prism.Events;

namespace Common.Infrastructure.Events
{
    public class BackgroundColorChangedEvent : PubSubEvent<SolidColorBrush>
    {
    }
}
