using Common.Core.Containers.Interfaces;
using Common.Infrastructure.Interfaces;
using SharpGL.WPF;

namespace Common.Core.Containers
{
    /// <summary>
    /// Application-wide objects set once at start-up and read where no container reaches.
    /// </summary>
    public static class AppStorages
    {
        public static IAppSettings AppSettings { get; set; }

        public static ILoaderApp LoaderApp { get; set; }

        public static OpenGLContext OpenGLContext { get; set; }
    }
}
