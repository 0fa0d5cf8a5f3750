using System.IO;
using System.Windows.Forms;
using Common.Infrastructure.ApplicationEnvironment;
using Sydalin.DAM.Infrastructure.Interfaces;
using Unity;

namespace Sydalin.DAM.Core.Managers
{
    public class CatalogOperationsManager
    {
        private readonly IDAMPathsProvider _pathsProvider;

        public CatalogOperationsManager(IDAMPathsProvider pathsProvider)
        {
            _pathsProvider = pathsProvider;
        }

        public string CreateCatalogPathUsingFolderDialog() => CreateCatalogPathUsingFolderDialog(_pathsProvider);

        public static string CreateCatalogPathUsingFolderDialog(IDAMPathsProvider pathsProvider) =>
            CreateCatalogPathUsingFolderDialog(pathsProvider, string.Empty, string.Empty);

        /// <summary>
        /// Takes the dialog's description and the folder it opens at; the catalog file name comes
        /// from the registered paths provider.
        /// </summary>
        public static string CreateCatalogPathUsingFolderDialog(string description, string selectedPath) =>
            CreateCatalogPathUsingFolderDialog(IOContainer.Instance.Resolve<IDAMPathsProvider>(), description, selectedPath);

        /// <summary>
        /// Asks for a folder and returns the path of a new catalog file in it, or null when the
        /// dialog is cancelled.
        /// </summary>
        private static string CreateCatalogPathUsingFolderDialog(IDAMPathsProvider pathsProvider, string description, string selectedPath)
        {
            using var dialog = new FolderBrowserDialog { Description = description, SelectedPath = selectedPath };
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            var fileName = Path.GetFileName(pathsProvider.CatalogPathsProvider.CurrentCatalogFilePath);
            return Path.Combine(dialog.SelectedPath, fileName);
        }
    }
}
