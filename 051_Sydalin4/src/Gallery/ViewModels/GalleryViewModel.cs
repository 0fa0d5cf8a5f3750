using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using Sydalin.DAM.Core.DAMEvents;
using Sydalin.DAM.Core.DataModels;
using Sydalin.DAM.Core.Interfaces;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Models;
using Sydalin.DAM.Core.Models.Nodes;
using Sydalin.DAM.Core.Storages;
using Sydalin.DAM.ImportImagesDialog;
using Sydalin.DAM.ImportImagesDialog.ViewModels;

namespace Sydalin4.Gallery.ViewModels
{
    /// <summary>
    /// The gallery: the images of the current folder or collection, with the folders and collections
    /// beside them. The current image is the catalog's selected image (the info panel shows it) and
    /// the chosen images are the ones the catalog commands act on; opening the current image takes it
    /// to the editor. While the gallery is shown it answers the gallery's navigation and selection
    /// commands.
    /// </summary>
    public class GalleryViewModel : ObservableItem
    {
        private readonly IDBManager _dbManager;
        private readonly INodeManager _nodeManager;
        private readonly IPreviewManager _previewManager;
        private readonly DAMStorage _storage;
        private readonly OpenImagesModel _openImagesModel;
        private readonly IEventAggregator _eventAggregator;
        private object _selectedNode;
        private GalleryImageViewModel _currentImage;
        private DelegateCommand _openImageCommand;
        private bool _isLibraryVisible = true;

        public GalleryViewModel(IDBManager dbManager, INodeManager nodeManager, IPreviewManager previewManager, DAMStorage storage,
            OpenImagesModel openImagesModel)
        {
            _dbManager = dbManager;
            _nodeManager = nodeManager;
            _previewManager = previewManager;
            _storage = storage;
            _openImagesModel = openImagesModel;
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            var damCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            AddFolderCommand = damCommands.NodeCommands.AddRefFolder.ToDelegateCommand();
            CreateCollectionCommand = damCommands.NodeCommands.CreateCollection.ToDelegateCommand();
            JoinGalleryCommands(damCommands.GalleryCommands);

            _eventAggregator.GetEvent<ReadyForImagesLoading>().Subscribe(Load, ThreadOption.UIThread, true);
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, true);
            Load();
        }

        /// <summary>
        /// The folders in tree order (NodeItemViewModel), then the collections (CollectionNodeModel).
        /// </summary>
        public ObservableCollection<object> Nodes { get; } = new ObservableCollection<object>();

        public ObservableCollection<GalleryImageViewModel> Images { get; } = new ObservableCollection<GalleryImageViewModel>();

        /// <summary>
        /// The folders and collections beside the images, the library panel.
        /// </summary>
        public bool IsLibraryVisible
        {
            get => _isLibraryVisible;
            set => SetProperty(ref _isLibraryVisible, value);
        }

        /// <summary>
        /// Choosing a folder or collection shows its images.
        /// </summary>
        public object SelectedNode
        {
            get => _selectedNode;
            set
            {
                _selectedNode = value;
                switch (value)
                {
                    case NodeItemViewModel folder:
                        _nodeManager.CurrentNode = folder.Folder;
                        break;
                    case CollectionNodeModel collection:
                        _nodeManager.CurrentCollection = collection;
                        break;
                }
            }
        }

        public GalleryImageViewModel CurrentImage
        {
            get => _currentImage;
            set
            {
                if (SetProperty(ref _currentImage, value))
                {
                    _eventAggregator.GetEvent<SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(value?.Model));
                    UpdateSelection();
                }
            }
        }

        /// <summary>
        /// How many images a row and a page of the view hold; the view sets them from its size.
        /// </summary>
        public int ColumnsCount { get; set; } = 1;

        public int RowsCount { get; set; } = 1;

        public DelegateCommand OpenImageCommand => _openImageCommand ??= new DelegateCommand(OpenCurrentImage);

        public DelegateCommand AddFolderCommand { get; }

        public DelegateCommand CreateCollectionCommand { get; }

        public static bool IsGalleryModule(NavigationToViewEnum module) =>
            module == NavigationToViewEnum.GalleryView || module == NavigationToViewEnum.DAM || module == NavigationToViewEnum.EmptyDAM;

        private static bool IsShown() => IsGalleryModule(NavigationManager.Instance.GetCurrentModule());

        private void JoinGalleryCommands(GalleryCommandManager commands)
        {
            commands.NavigateToGalleryView.ActionExecute = () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.GalleryView);
            JoinNavigation(commands.NavigateToNextImage, () => GetCurrentIndex() + 1);
            JoinNavigation(commands.NavigateToPreviousImage, () => GetCurrentIndex() - 1);
            JoinNavigation(commands.NavigateToLowerImage, () => GetCurrentIndex() + ColumnsCount);
            JoinNavigation(commands.NavigateToUpperImage, () => GetCurrentIndex() - ColumnsCount);
            JoinNavigation(commands.NavigateToFirstInRowImage, () => GetCurrentIndex() - GetCurrentIndex() % ColumnsCount);
            JoinNavigation(commands.NavigateToLastInRowImage, () => GetCurrentIndex() - GetCurrentIndex() % ColumnsCount + ColumnsCount - 1);
            JoinNavigation(commands.NavigateToFirstImage, () => 0);
            JoinNavigation(commands.NavigateToLastImage, () => Images.Count - 1);
            JoinNavigation(commands.NavigateToPageDownImage, () => GetCurrentIndex() + ColumnsCount * RowsCount);
            JoinNavigation(commands.NavigateToPageUpImage, () => GetCurrentIndex() - ColumnsCount * RowsCount);
            commands.SelectAll.ActionExecute = () => SetSelection(_ => true);
            commands.SelectAll.FunctionCanExecute = IsShown;
            commands.DeselectAll.ActionExecute = () => SetSelection(_ => false);
            commands.DeselectAll.FunctionCanExecute = IsShown;
        }

        /// <summary>
        /// Navigation makes the image at the given index (kept within the images) the only chosen one.
        /// </summary>
        private void JoinNavigation(CommandMediator command, Func<int> getIndex)
        {
            command.ActionExecute = () =>
            {
                var image = Images[Math.Clamp(getIndex(), 0, Images.Count - 1)];
                SetSelection(x => x == image);
                CurrentImage = image;
            };
            command.FunctionCanExecute = () => IsShown() && Images.Count > 0;
        }

        private void OpenCurrentImage()
        {
            if (CurrentImage != null)
            {
                _openImagesModel.OpenImagesAsync(new List<string> { CurrentImage.Model.FilePath }).DontAwaitLogError();
            }
        }

        private int GetCurrentIndex() => Images.IndexOf(CurrentImage);

        private void SetSelection(Func<GalleryImageViewModel, bool> isSelected)
        {
            foreach (var image in Images)
            {
                image.IsSelected = isSelected(image);
            }
        }

        private void UpdateSelection() =>
            _storage.SelectedModels = Images.Where(x => x.IsSelected).Select(x => (IDAMImageModel)x.Model).ToList();

        /// <summary>
        /// Shows the current folder or collection again. When its images are the same ones, only their
        /// rating, label and flag are read again; otherwise the chosen images stay chosen and the
        /// current one is selected again, or none when it is gone.
        /// </summary>
        private void Load()
        {
            var catalog = _dbManager.Catalog;
            if (catalog == null)
            {
                return;
            }

            LoadNodes(catalog);
            var images = GetCurrentImages(catalog);
            if (images.SequenceEqual(Images.Select(x => x.Model)))
            {
                foreach (var image in Images)
                {
                    image.Refresh();
                }
                return;
            }

            var selected = Images.Where(x => x.IsSelected).Select(x => x.Model).ToHashSet();
            Images.Clear();
            foreach (var image in images)
            {
                Images.Add(new GalleryImageViewModel(image, selected.Contains(image), _previewManager, UpdateSelection));
            }

            CurrentImage = Images.FirstOrDefault(x => x.Model == _currentImage?.Model);
            UpdateSelection();
        }

        private void LoadNodes(CatalogModel catalog)
        {
            var nodes = ImportDialog.GetNodeItems(catalog.RootFolder).Cast<object>().Concat(catalog.Collections).ToList();
            if (!nodes.Select(GetNode).SequenceEqual(Nodes.Select(GetNode)))
            {
                Nodes.Clear();
                nodes.ForEach(Nodes.Add);
            }

            var currentNode = (object)_nodeManager.CurrentCollection ?? _nodeManager.CurrentNode;
            _selectedNode = Nodes.FirstOrDefault(x => GetNode(x) == currentNode);
            RaisePropertyChanged(nameof(SelectedNode));
        }

        private static object GetNode(object item) => item is NodeItemViewModel folder ? folder.Folder : item;

        /// <summary>
        /// All photos are every image of the catalog; a folder shows its images and those of its
        /// subfolders.
        /// </summary>
        private List<DAMImageModel> GetCurrentImages(CatalogModel catalog)
        {
            var collection = _nodeManager.CurrentCollection;
            if (collection != null)
            {
                return catalog.Images.Where(x => collection.ImageGuids.Contains(x.Guid)).ToList();
            }

            var node = _nodeManager.CurrentNode;
            if (node == null || node == catalog.RootFolder)
            {
                return catalog.Images.ToList();
            }

            var folders = node.GetSelfAndDescendants().Select(x => x.Guid).ToHashSet();
            return catalog.Images.Where(x => folders.Contains(x.FolderGuid)).ToList();
        }

        /// <summary>
        /// An image selected elsewhere (a search result, an image opened) becomes the only chosen one
        /// when the gallery holds it.
        /// </summary>
        private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
        {
            var image = Images.FirstOrDefault(x => x.Model.Guid == parameters?.SelectedModel?.Guid);
            if (image == null || image == _currentImage)
            {
                return;
            }

            SetSelection(x => x == image);
            _currentImage = image;
            RaisePropertyChanged(nameof(CurrentImage));
        }
    }
}
