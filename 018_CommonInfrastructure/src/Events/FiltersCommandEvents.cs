using Prism.Events;

namespace Common.Infrastructure.Events
{
    public static class FiltersCommandEvents
    {
        public class FilterResetChanged : PubSubEvent
        {
        }

        /// <summary>
        /// Only this event has a payload; FilterResetChanged has none.
        /// </summary>
        public class FavoriteToolsChanged : PubSubEvent<FavoriteToolsChangedArgs>
        {
        }
    }
}
