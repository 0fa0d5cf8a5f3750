using System.IO;
using System.Windows.Forms;
using Sydalin.DAM.Infrastructure.Interfaces;

namespace Sydalin.DAM.Core.Managers
{
    public static class CatalogOperationsManager
    {
        /// <summary>
        /// Asks for a folder and returns the path of a new catalog file in it, or null when the
        /// dialog is cancelled.
        /// </summary>
        public static string CreateCatalogPathUsingFolderDialog(IDAMPathsProvider pathsProvider)
        {
            using var dialog = new FolderBrowserDialog();
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return null;
            }

            var fileName = Path.GetFileName(pathsProvider.CatalogPathsProvider.CurrentCatalogFilePath);
            return Path.Combine(dialog.SelectedPath, fileName);
        }
    }
}
