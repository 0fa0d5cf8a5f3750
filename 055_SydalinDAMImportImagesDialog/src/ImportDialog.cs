using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.ImportImagesDialog.ViewModels;
using Sydalin.DAM.ImportImagesDialog.Views;

namespace Sydalin.DAM.ImportImagesDialog
{
    /// <summary>
    /// Shows the import dialog for the add-folder command: every folder of the catalog is a target,
    /// the current one is chosen, and the import goes through the catalog's folder importer.
    /// </summary>
    public class ImportDialog
    {
        private readonly IFolderImporter _folderImporter;
        private readonly INodeManager _nodeManager;

        public ImportDialog(IFolderImporter folderImporter, INodeManager nodeManager)
        {
            _folderImporter = folderImporter;
            _nodeManager = nodeManager;
        }

        public void Show()
        {
            var view = new ImportImagesView { DataContext = CreateViewModel(), Owner = Application.Current?.MainWindow };
            view.ShowDialog();
        }

        public ImportImagesViewModel CreateViewModel() =>
            new ImportImagesViewModel(GetNodeItems(_nodeManager.RootFolder).ToList(), _folderImporter, _nodeManager);

        /// <summary>
        /// The folders in tree order, each after its parent; the root is at depth 1.
        /// </summary>
        public static IEnumerable<NodeItemViewModel> GetNodeItems(FolderNodeModel node, int depth = 1) =>
            node.Children.SelectMany(x => GetNodeItems(x, depth + 1)).Prepend(new NodeItemViewModel(node, depth));
    }
}
