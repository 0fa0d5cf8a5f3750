using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Infrastructure.Common
{
    /// <summary>
    /// Plug-in mode keeps no catalog of its own, so nothing is ignored.
    /// </summary>
    public class PluginIgnorePathProvider : IIgnorePathsProvider
    {
        public bool IsIgnored(string path) => false;
    }
}
