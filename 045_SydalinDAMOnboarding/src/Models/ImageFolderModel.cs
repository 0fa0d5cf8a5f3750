/*
 * Bindable folder entry whose name and path raise change notifications. Its Modify and Delete
 * commands are created on first use and only raise the matching event with the entry itself, so
 * whoever owns the list decides what to do.
 */
using System;
using System.Windows.Input;
using Common.MVVM;
using Prism.Commands;

namespace Sydalin.DAM.Onboarding.Models
{
    public class ImageFolderModel : ObservableItem
    {
        public event Action<ImageFolderModel> OnModify;
        public event Action<ImageFolderModel> OnDelete;

        private ICommand _modify;
        private ICommand _delete;
        /// <summary>
        /// Set only by the constructors, so IsModifyButtonVisible and CanDelete never change and
        /// need no change notification.
        /// </summary>
        private bool _isModifyButtonVisible;
        private string _folderName;
        private string _folderPath;

        public bool IsModifyButtonVisible => _isModifyButtonVisible;
        /// <summary>
        /// True exactly when the modify button is hidden.
        /// </summary>
        public bool CanDelete => !_isModifyButtonVisible;

        public string FolderName
        {
            get => _folderName;
            set
            {
                _folderName = value;
                RaisePropertyChanged(nameof(FolderName));
            }
        }
        
        public string FolderPath
        {
            get => _folderPath;
            set
            {
                _folderPath = value;
                RaisePropertyChanged(nameof(FolderPath));
            }
        }

        /// <summary>
        /// Built on first access and then reused; running it does nothing if no handler is
        /// attached.
        /// </summary>
        public ICommand Modify => _modify ?? (_modify = new DelegateCommand(ModifyExecute));
        public ICommand Delete => _delete ?? (_delete = new DelegateCommand(DeleteExecute));

        public ImageFolderModel()
        {
            _isModifyButtonVisible = false;
        }
        
        public ImageFolderModel(bool modifyButtonVisible)
        {
            _isModifyButtonVisible = modifyButtonVisible;
        }
        
        private void ModifyExecute()
        {
            OnModify?.Invoke(this);
        }
        
        private void DeleteExecute()
        {
            OnDelete?.Invoke(this);
        }
    }
}
