/*
 * Backs the hand view by driving an image view's view model. Entering loads control settings and
 * hides the mask, and leaving resets the settings. The full-screen entry also takes the
 * current-zoom image. The regular entry also fills the context menu items and lets HandModel
 * switch the layout and enable the toolbar items. Opening the context menu only sends an analytics
 * event.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.Views;
using Common.Hand.Models;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.MenuItems;
using Common.MVVM;
using Common.Web.Helpers;
using Prism.Commands;

namespace Common.Hand.ViewModels
{
    public class HandViewModel : ObservableItem, INavigateAware
    {
        private readonly IContextMenuItemsFactory _imageMenuItemsFactory;
        private readonly IControlSettings _controlSettings;
        private readonly IRenderManager _renderManager;
        private readonly HandModel _moveModel;
        private readonly IImageViewModel _imageViewModel;
        private BitmapSource _image;
        private List<ICommonMenuItem> _imageMenuItems;
        private GLImageView.Views.GLImageView _imageView;
        private DelegateCommand _contextMenuOpenCommand;

        public List<ICommonMenuItem> ImageMenuItems
        {
            get => _imageMenuItems;
            set
            {
                // This is a reference check, so assigning the same list instance raises no change
                // notice and editing the list in place does not refresh bindings.
                if (_imageMenuItems == value) return;

                _imageMenuItems = value;
                RaisePropertyChanged();
            }
        }

        public HandViewModel(IRenderManager renderManager,
            ILayersManager layersManager,
            GLImageView.Views.GLImageView imageView,
            IControlSettings settings = null,
            IContextMenuItemsFactory imageMenuItemsFactory = null)
        {
            _imageMenuItemsFactory = imageMenuItemsFactory;
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _renderManager = renderManager.OrThrowIfNull(nameof(renderManager));
            _controlSettings = settings;
            // This is read once here, so the image view must already carry its view model. A data
            // context that is not an IImageViewModel makes the cast throw, and a null one stays
            // null.
            _imageViewModel = (IImageViewModel)imageView.DataContext;
            _moveModel = new HandModel(layersManager);
        }

        public BitmapSource Image
        {
            get => _image;
            set
            {
                if (_image == value) return;

                _image = value;
                RaisePropertyChanged();
            }
        }

        public GLImageView.Views.GLImageView ImageView
        {
            get => _imageView;
            set
            {
                if (_imageView == value) return;

                _imageView = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Created on first read and reused afterwards.
        /// </summary>
        public DelegateCommand ContextMenuOpenCommand => _contextMenuOpenCommand ??
                                                         (_contextMenuOpenCommand = new DelegateCommand(ContextMenuOpenCommandExecute));

        private void Init(IControlSettings settings)
        {
            // Falls back to freshly built defaults when no settings are given.
            _imageViewModel.LoadControlSettings(settings ?? CreateControlSettings());
        }

        public void OnFullScreenNavigateTo(IImageDocument document)
        {
            if (document == null) return;

            // Always uses freshly built settings and ignores any settings passed to the
            // constructor.
            _imageViewModel.LoadControlSettings(CreateControlSettings());

            // The image is replaced only when an original-zoom result exists, and the picture it
            // takes is the current-zoom one; otherwise Image keeps its earlier value.
            if (_renderManager.GetImageOriginalZoom() != null)
                Image = _renderManager.GetImageCurrentZoom().Image;

            _imageViewModel.IsMaskVisible = false;
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // Becomes null when no menu factory was supplied.
            ImageMenuItems = _imageMenuItemsFactory?.GetContextMenuItems();

            _imageViewModel.LoadControlSettings(_controlSettings ?? CreateControlSettings());
            _imageViewModel.IsMaskVisible = false;
            _moveModel.NavigateTo(document);
        }

        private IControlSettings CreateControlSettings()
        {
            // ControlType is read from the navigation manager at call time, so the settings
            // reflect whichever module is current when they are built.
            return new Common.ImageView.Models.ControlSettings
            {
                ControlType = Infrastructure.Logics.NavigationManager.Instance.GetCurrentModule(),
                IsCanQuickCompare = true,
                IsCanCompare = true
            };
        }

        public void OnNavigateFrom()
        {
            _imageViewModel.ResetControlSettings();
            _moveModel.NavigateFrom();
        }

        private void ContextMenuOpenCommandExecute()
        {
            // The task is handed to DontAwait rather than awaited.
            Analytics.SendAsync(AnalyticsEventsEnum.AppMenuOpen, null, "").DontAwait();
        }
    }
}
