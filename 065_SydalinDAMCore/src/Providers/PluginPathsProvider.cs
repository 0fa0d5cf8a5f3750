namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// Plug-in mode keeps its data apart from the standalone application's.
    /// </summary>
    public class PluginPathsProvider : DAMPathsProvider
    {
        public PluginPathsProvider(string applicationName) : base(applicationName)
        {
        }

        public override string GetApplicationDataFolderName() => ApplicationName + " Plugin";
    }
}
