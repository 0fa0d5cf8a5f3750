using System.IO;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Providers
{
    /// <summary>
    /// The default catalog is ApplicationName.sydalin in the user's Pictures folder.
    /// </summary>
    public class DAMCatalogPathsProvider : IDAMCatalogPathsProvider
    {
        private readonly string _applicationName;
        private readonly string _picturesFolder;

        public DAMCatalogPathsProvider(string applicationName, string picturesFolder)
        {
            _applicationName = applicationName;
            _picturesFolder = picturesFolder;
        }

        public string CatalogFileExtension => ".sydalin";

        public string DefaultCatalogFolderPath => Path.Combine(_picturesFolder, _applicationName);

        public string CurrentCatalogFilePath => Path.Combine(DefaultCatalogFolderPath, _applicationName + CatalogFileExtension);
    }
}
