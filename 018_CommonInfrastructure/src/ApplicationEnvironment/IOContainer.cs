using Unity;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// The application's Unity container, for code that is not built by the container itself.
    /// Init must run before Instance is used.
    /// </summary>
    public static class IOContainer
    {
        public static IUnityContainer Instance { get; private set; }

        public static void Init(IUnityContainer container)
        {
            Instance = container;
        }
    }
}
