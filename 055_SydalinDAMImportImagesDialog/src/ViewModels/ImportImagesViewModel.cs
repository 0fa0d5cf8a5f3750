/*
 * Backs a dialog that imports images from a chosen disk folder into a folder node. The constructor
 * fills the option lists from enum descriptions and the target list from the given nodes, then
 * picks defaults. The user browses for a source path, and that path is what enables the import
 * command. Import closes the window and passes the path, target node, action, folder organization
 * and subfolder flag to the folder importer without awaiting the result. A second constructor
 * limits the targets to one node and sets IsImportToSpecificNode.
 */
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Models.Import;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Infrastructure.Enums.Import;
using Sydalin.DAM.Infrastructure.Helpers;
using Sydalin.DAM.ImportImagesDialog.Helpers;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace Sydalin.DAM.ImportImagesDialog.ViewModels
{
    public class ImportImagesViewModel : ObservableItem
    {
        #region Private fields

        /// <summary>
        /// This is the only injected service kept after construction, and it receives the import
        /// request.
        /// </summary>
        private readonly IFolderImporter _folderImporter;

        private string _folderPath;
        private ObservableCollection<KeyValuePair<ImportImageActionType, string>> _importImageActions;
        private ObservableCollection<KeyValuePair<OrganizeFoldersType, string>> _organizeFoldersTypes;
        private ObservableCollection<NodeItemViewModel> _referenceFolders;
        private ImportImageActionType _selectedImportImageActionType;
        private OrganizeFoldersType _selectedOrganizeFoldersType;
        private NodeItemViewModel _selectedFolder;
        private bool _isImportToSpecificNode;
        private bool _isIncludeSubfolders;

        private DelegateCommand _selectFolderCommand;
        private DelegateCommand<Window> _cancelCommand;
        /// <summary>
        /// Backing field for ImportCommand, despite the field's name.
        /// </summary>
        private DelegateCommand<Window> _exportCommand;

        #endregion

        #region Public Properties

        public string FolderPath
        {
            get => _folderPath;
            set
            {
                _folderPath = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<NodeItemViewModel> ReferenceFolders
        {
            get => _referenceFolders;
            set
            {
                _referenceFolders = value;
                RaisePropertyChanged();
            }
        }

        public NodeItemViewModel SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                _selectedFolder = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<KeyValuePair<ImportImageActionType, string>> ImportImageActions
        {
            get => _importImageActions;
            set
            {
                _importImageActions = value;
                RaisePropertyChanged();
            }
        }

        public ImportImageActionType SelectedImportImageActionType
        {
            get => _selectedImportImageActionType;
            set
            {
                _selectedImportImageActionType = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<KeyValuePair<OrganizeFoldersType, string>> OrganizeFoldersTypes
        {
            get => _organizeFoldersTypes;
            set
            {
                _organizeFoldersTypes = value;
                RaisePropertyChanged();
            }
        }

        public OrganizeFoldersType SelectedOrganizeFoldersType
        {
            get => _selectedOrganizeFoldersType;
            set
            {
                _selectedOrganizeFoldersType = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only the single-node constructor sets this, and views can read it but not change it
        /// because the setter is private.
        /// </summary>
        public bool IsImportToSpecificNode
        {
            get => _isImportToSpecificNode;
            private set
            {
                _isImportToSpecificNode = value;
                RaisePropertyChanged();
            }
        }

        public bool IsIncludeSubfolders
        {
            get => _isIncludeSubfolders;
            set
            {
                _isIncludeSubfolders = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public DelegateCommand SelectFolderCommand =>
            _selectFolderCommand ?? (_selectFolderCommand = new DelegateCommand(SelectFolderCommandExecute));

        public DelegateCommand<Window> CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand<Window>(CancelCommandExecute));

        /// <summary>
        /// Created lazily on first access and enabled only while FolderPath is non-empty. The
        /// enabled state is re-checked only when SelectDirectoryName raises CanExecuteChanged, so
        /// assigning FolderPath elsewhere does not refresh the button by itself.
        /// </summary>
        public DelegateCommand<Window> ImportCommand =>
            _exportCommand ?? (_exportCommand = new DelegateCommand<Window>(ImportCommandExecute, ExportCommandCanExecute));

        #endregion

        public ImportImagesViewModel(
            List<NodeItemViewModel> nodeItemsList,
            IFolderImporter folderImporter,
            INodeManager nodeManager)
        {
            _folderImporter = folderImporter.OrThrowIfNull(nameof(folderImporter));
            // The node manager is null-checked and read only inside this constructor; it is not
            // stored.
            nodeManager = nodeManager.OrThrowIfNull(nameof(nodeManager));

            ImportImageActions = EnumDescriptionHelper<ImportImageActionType>.ToObservable();
            OrganizeFoldersTypes = EnumDescriptionHelper<OrganizeFoldersType>.ToObservable();

            ReferenceFolders = new ObservableCollection<NodeItemViewModel>(nodeItemsList);
            // Preselects the target whose folder equals the node manager's current node. If none
            // matches it falls back to the first entry, or to null when the list is empty.
            SelectedFolder = ReferenceFolders.FirstOrDefault(x => x.Folder == nodeManager.CurrentNode)
                ?? ReferenceFolders.FirstOrDefault();

            // Defaults to the first action in the order the values were listed, or to
            // default(ImportImageActionType) when the list is empty.
            SelectedImportImageActionType = ImportImageActions.Select(x => x.Key).FirstOrDefault();
            // Selects ByImportDate if it is in the list; if it is absent, FirstOrDefault yields
            // the enum's default value rather than the first list entry.
            SelectedOrganizeFoldersType = OrganizeFoldersTypes
                .Select(x => x.Key)
                .FirstOrDefault(x => x == OrganizeFoldersType.ByImportDate);
            IsIncludeSubfolders = true;
        }

        /// <summary>
        /// Wraps the single node in a one-item list so the main constructor sets every default, and
        /// then only the flag differs.
        /// </summary>
        public ImportImagesViewModel(
            NodeItemViewModel nodeItem, 
            IFolderImporter folderImporter,
            INodeManager nodeManager)
            : this(nodeItem.ToSingleItemList(), folderImporter, nodeManager)
        {
            IsImportToSpecificNode = true;
        }

        #region Command Executes

        private void SelectFolderCommandExecute()
        {
            SelectDirectoryName();
        }

        private void SelectDirectoryName()
        {
            var folderBrowserDialog = new FolderBrowserDialog();
            // Only an OK result updates FolderPath, so cancelling the browser keeps the previous
            // path.
            if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                FolderPath = folderBrowserDialog.SelectedPath;
            }

            // Raised even after a cancel, so the command state is refreshed after every browse.
            ImportCommand.RaiseCanExecuteChanged();
        }

        private void CancelCommandExecute(Window window)
        {
            window.Close();
        }

        private void ImportCommandExecute(Window window)
        {
            // The window closes before the import starts, and the returned task goes to DontAwait
            // instead of being awaited, so this method returns without waiting for the import.
            window.Close();
            // Expects a selected target, but SelectedFolder stays null when ReferenceFolders was
            // built from an empty list.
            var node = SelectedFolder.Folder;
            _folderImporter.AddNewFolderAsync(
                FolderPath,
                node,
                SelectedImportImageActionType,
                SelectedOrganizeFoldersType,
                IsIncludeSubfolders).DontAwait();
        }

        /// <summary>
        /// The window argument is ignored, and only the source path decides whether import is
        /// allowed.
        /// </summary>
        private bool ExportCommandCanExecute(Window window)
        {
            return !FolderPath.IsNullOrEmpty();
        }

        #endregion
    }
}
