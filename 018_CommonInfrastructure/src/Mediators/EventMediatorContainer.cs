using System;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// Holds one event group object per type; GetEvents returns the group registered under T.
    /// </summary>
    public class EventMediatorContainer : IEventMediatorContainer
    {
        private readonly Dictionary<Type, object> _eventGroups = new Dictionary<Type, object>();

        public void RegisterEventGroup(Type groupType, object eventGroup)
        {
            _eventGroups[groupType] = eventGroup;
        }

        public T GetEvents<T>() where T : class
        {
            return _eventGroups.TryGetValue(typeof(T), out var eventGroup) ? eventGroup as T : null;
        }
    }
}
