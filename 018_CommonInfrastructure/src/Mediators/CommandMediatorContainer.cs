using System.Collections.Generic;
using System.Linq;

namespace Common.Infrastructure.Mediators
{
    /// <summary>
    /// Holds the registered mediator containers; GetMediator returns the latest one of the asked
    /// type, or null when none is registered.
    /// </summary>
    public class CommandMediatorContainer
    {
        private static CommandMediatorContainer _instance;

        private readonly List<object> _containers = new List<object>();

        public static CommandMediatorContainer Instance => _instance ??= new CommandMediatorContainer();

        public void RegisterMediatorContainer(object mediatorContainer)
        {
            lock (_containers)
            {
                _containers.Add(mediatorContainer);
            }
        }

        public T GetMediator<T>() where T : class
        {
            lock (_containers)
            {
                return _containers.OfType<T>().LastOrDefault();
            }
        }
    }
}
