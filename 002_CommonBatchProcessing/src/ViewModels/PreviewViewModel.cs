/*
 * Holds one image file's preview for a bindable list. The constructor reads the original size
 * through PreviewModel, and Init starts an asynchronous preview load. UpdateImage receives the
 * result, publishes Image, IsRaw and IsLoaded, and fills the popup menu. A preview that comes back
 * without an image asks its owner to drop it through the removal callback passed to Init, and the
 * Delete menu item uses the same callback. Identity comes from a Guid made for each instance, not
 * from the file path.
 */
using Common.BatchProcessing.Models;
using Common.Core.Interfaces;
using Common.Files.Helpers;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Media.Imaging;

namespace Common.BatchProcessing.ViewModels
{
    public class PreviewViewModel : ObservableItem, IEquatable<PreviewViewModel>
    {
        protected bool _isLoaded = false;
        protected Guid _guid;
        protected BitmapSource _image;
        protected PreviewModel _model;
        /// <summary>
        /// Target width handed to the preview loader, fixed for the life of the instance.
        /// </summary>
        private readonly int _previewWidth;

        private ObservableCollection<ICommonMenuItem> _previewPopupMenu;

        /// <summary>
        /// Set by Init and null before it, so RemovePreview does nothing until Init has run.
        /// </summary>
        public Action<PreviewViewModel> RemoveAction { get; private set; }

        private DelegateCommand _showInFolderCommand;
        public DelegateCommand ShowInFolderCommand
        {
            get
            {
                return _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInFolder));
            }
        }

        private DelegateCommand _removePreviewCommand;
        public DelegateCommand RemovePreviewCommand
        {
            get
            {
                return _removePreviewCommand ?? (_removePreviewCommand = new DelegateCommand(RemovePreview));
            }
        }

        public PreviewViewModel(IPreviewLoader previewLoader, IExifLoader exifLoader, string fullPath, int previewWidth)
        {
            FullName = fullPath;
            _guid = Guid.NewGuid();
            _previewWidth = previewWidth;
            _model = new PreviewModel(previewLoader, exifLoader);
            // Read synchronously in the constructor, so Size is available before any preview has
            // loaded.
            Size = _model.GetOriginalSize(FullName);
            _previewPopupMenu = new ObservableCollection<ICommonMenuItem>();
        }

        public ObservableCollection<ICommonMenuItem> PreviewPopupMenu
        {
            get
            {
                return _previewPopupMenu;
            }

            set
            {
                _previewPopupMenu = value;
                RaisePropertyChanged("PreviewPopupMenu");
            }
        }

        public string FullName { get; private set; }

        public Guid Guid
        {
            get
            {
                return _guid;
            }
        }

        public Size Size { get; private set; }

        public bool IsRaw { get; private set; }

        #region Image

        public bool IsLoaded
        {
            get
            {
                return _isLoaded;
            }
            private set
            {
                _isLoaded = value;
                RaisePropertyChanged("IsLoaded");
            }
        }

        public BitmapSource Image
        {
            get
            {
                return _image;
            }
            private set
            {
                _image = value;
                RaisePropertyChanged("Image");
            }
        }

        #endregion Image

        /// <summary>
        /// Compares Guids only, and each constructor call makes a new Guid, so two instances built
        /// for the same path are not equal.
        /// </summary>
        public bool Equals(PreviewViewModel other)
        {
            if (other == null)
            {
                return false;
            }

            return this.Guid == other.Guid;
        }

        public void Init(Action<PreviewViewModel> removeAction)
        {
            // Once an image is loaded, later calls return here, so the callback is not replaced
            // and the load does not start again; while a load is still pending, _image is null and
            // a second call starts another load.
            if (_image != null)
            {
                return;
            }

            RemoveAction = removeAction;
            // Progress<T> captures the synchronization context current when it is created, so
            // UpdateImage runs on the thread that called Init, which is what lets it set bound
            // properties and change the menu collection.
            _model.GetPreviewImageAsync(FullName, _previewWidth, new Progress<DataModels.PreviewData>(UpdateImage));
        }

        private void UpdateImage(DataModels.PreviewData result)
        {
            Image = result.Image;
            IsRaw = result.IsRaw;

            // Menu entries are offered only for a preview with an image; without one, the item
            // removes itself through the owner's callback.
            if (this.Image != null)
            {
                PreviewPopupMenu.Add(new MenuSelectableItem(TranslatorExtension.Translate("Delete"), RemovePreviewCommand));
                PreviewPopupMenu.Add(new MenuSelectableItem(TranslatorExtension.Translate("Reveal in folder"), ShowInFolderCommand));
            }
            else
            {
                RemovePreview();
            }

            // Set once the load has ended, with or without an image; a failed preview has left
            // its bracket by then.
            IsLoaded = true;
        }

        private void ShowInFolder()
        {
            FileSystemHelper.FileSelect(this.FullName);
        }

        private void RemovePreview()
        {
            // The owner decides what removal means and receives this instance, which it can match
            // through Equals.
            RemoveAction?.Invoke(this);
        }
    }
}
