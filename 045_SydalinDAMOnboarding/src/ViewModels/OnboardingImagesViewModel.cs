/*
 * Onboarding page where the user picks photo folders. It keeps an observable list seeded with the
 * user's Pictures folder, which the user can extend, repoint or prune through folder browser
 * dialogs. Each folder model's delete and modify events are wired back here when the model is
 * created, so edits land in this view model. A chosen catalog folder is passed straight to the
 * host callback. When the user moves forward past this page with at least one folder listed, the
 * whole list goes to the host to load. An analytics event follows each confirmed dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Input;
using Sydalin.DAM.Onboarding.Interfaces;
using Sydalin.DAM.Onboarding.Models;
using Sydalin.DAM.Onboarding.Views;

using Common.Localizer.Helpers;
using Prism.Commands;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.DAM.Onboarding.ViewModels
{
    internal class OnboardingImagesViewModel : OnboardingBaseViewModel
    {
        private ObservableCollection<ImageFolderModel> _foldersList;
        /// <summary>
        /// Kept and reused across catalog choices, so that dialog reopens with its previous
        /// selection; the add and modify dialogs are created fresh each time.
        /// </summary>
        private FolderBrowserDialog _folderBrowserDialog;

        /// <summary>
        /// Path of the most recently created or modified folder; the add dialog opens there.
        /// </summary>
        private string _lastFolder;

        private ICommand _addFolder;
        public ICommand _chooseCatalog;
        public ICommand AddFolder
        {
            get
            {
                // Created lazily on first read and cached, so every binding gets the same command
                // instance.
                return _addFolder ?? (_addFolder = new DelegateCommand(AddFolderExecute, AddFolderCanExecute));
            }
        }

        public ICommand ChooseCatalog
        {
            get
            {
                return _chooseCatalog ?? (_chooseCatalog = new DelegateCommand(ShowChooseCatalogDialog));
            }
        }

        public string Header
        {
            get
            {
                return TranslatorExtension.Translate("Tell Sydalin where your photos are");
            }
        }
        public string Text
        {
            get
            {
                return TranslatorExtension.Translate("Just let Sydalin know where you keep your photos. Identify this location and Sydalin will automatically scan it for images and create a beautiful gallery.");
            }
        }

        public ObservableCollection<ImageFolderModel> FoldersList
        {
            get
            {
                return _foldersList;
            }

            set
            {
                _foldersList = value;
                RaisePropertyChanged("FoldersList");
            }
        }

        public OnboardingImagesViewModel(IOnboardingItemsCallBack itemsCallBack, int itemIndex) :
            base(itemsCallBack, itemIndex)
        {
            InitFoldersList();
            _itemView = new OnboardingImagesView();
            _itemView.DataContext = this;
        }

        /// <summary>
        /// Always true, so the add command is never disabled.
        /// </summary>
        private bool AddFolderCanExecute()
        {
            return true;
        }

        private void AddFolderExecute()
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

            // Opens at the last folder used, which starts out as the Pictures folder added by
            // InitFoldersList.
            folderBrowserDialog.SelectedPath = _lastFolder;
            folderBrowserDialog.ShowNewFolderButton = false;

            DialogResult result = folderBrowserDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                FoldersList.Add(CreateFolderModel(folderBrowserDialog.SelectedPath));

                _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.ImportFolder);
            }
        }

        /// <summary>
        /// Also updates _lastFolder as a side effect. The name is the text after the last
        /// backslash: C:\Photos\Trips gives Trips, a root such as D:\ gives an empty name, and a
        /// path with no backslash keeps the whole string because LastIndexOf returns -1.
        /// </summary>
        private ImageFolderModel CreateFolderModel(string path, bool modifiable = false)
        {
            _lastFolder = path;

            ImageFolderModel folderMode = new ImageFolderModel(modifiable)
            {
                FolderName = _lastFolder.Substring(_lastFolder.LastIndexOf("\\") + 1),
                FolderPath = _lastFolder
            };

            // These subscriptions are what route a model's delete and modify requests back to this
            // page.
            folderMode.OnDelete += OnFolderDelete;
            folderMode.OnModify += OnFolderModify;

            return folderMode;
        }

        private void InitFoldersList()
        {
            _foldersList = new ObservableCollection<ImageFolderModel>();

            // Only this initial Pictures entry is created with modifiable set to true; folders
            // added through the dialog use the default false.
            _foldersList.Add(CreateFolderModel(Environment.GetFolderPath(Environment.SpecialFolder.MyPictures), true));
        }

        private void OnFolderDelete(ImageFolderModel folderModel)
        {
            if (folderModel != null)
            {
                FoldersList.Remove(folderModel);
            }
        }

        private void ShowChooseCatalogDialog()
        {
            _folderBrowserDialog = _folderBrowserDialog ?? new FolderBrowserDialog();

            DialogResult result = _folderBrowserDialog.ShowDialog();

            if (result == DialogResult.OK)
            {
                // The new catalog path is only passed to the host; this page keeps no record of
                // it.
                _itemsCallBack.SetNewCatalogPath(_folderBrowserDialog.SelectedPath);

                _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.ChangeCatalog);
            }
        }

        private void OnFolderModify(ImageFolderModel folderModel)
        {
            if (folderModel != null)
            {
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

                folderBrowserDialog.SelectedPath = folderModel.FolderPath;
                folderBrowserDialog.ShowNewFolderButton = false;

                DialogResult result = folderBrowserDialog.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // A modified folder also becomes the starting point for the next add dialog.
                    _lastFolder = folderBrowserDialog.SelectedPath;

                    folderModel.FolderName = _lastFolder.Substring(_lastFolder.LastIndexOf("\\") + 1);
                    folderModel.FolderPath = _lastFolder;

                    _itemsCallBack.SendAnalyticsEvent(AnalyticsEventsEnum.ChangeFolder);
                }
            }
        }

        public override void NavigateFrom(int nextItemIndex)
        {
            // Loads only when moving to a later page with a non-empty list. Going back, or leaving
            // with no folders, sends nothing. Leaving forward again after returning sends the list
            // a second time.
            if (FoldersList.Any() && nextItemIndex > _itemIndex)
            {
                // The host gets a separate List, so later adds or removes on the observable
                // collection do not change it, although the folder models themselves are shared.
                List<ImageFolderModel> models = FoldersList.ToList();

                _itemsCallBack.LoadFolders(models);
            }
        }
    }
}
