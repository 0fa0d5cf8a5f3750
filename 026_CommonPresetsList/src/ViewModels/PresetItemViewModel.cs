/*
 * Backs a single preset entry in a presets list. It wraps an IPresetItemModel and hands list-wide
 * actions (favorites, amount updates, hover previews, update, rename, delete, export) to the
 * owning PresetsListViewModel. Name and IsFavorite read and write the model's DTO directly, while
 * Amount is kept here and pushed to the model through SetAmount. Hovering starts a delayed preview
 * that OnMouseLeave can abandon, because the enter and leave handlers share one
 * CancellationTokenSource. Picture updates arrive from the model through an event, and user
 * presets get a context menu built in the constructor.
 */
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Views;
using Prism.Commands;
using static Common.Core.Containers.AppStorages;

namespace Common.PresetsList.ViewModels
{
    public class PresetItemViewModel : ObservableItem
    {
        /// <summary>
        /// Hover delay before any preview work starts, so a pointer that crosses the item in under
        /// 100 ms is cancelled before GeneratePreviewAsync runs.
        /// </summary>
        private const int DelayBetweenUserMoveMs = 100;
        private readonly PresetsListViewModel _parent;
        private readonly IDispatcher _dispatcher;

        private BitmapSource _pictureSource;
        private ObservableCollection<ICommonMenuItem> _popupMenuLayerSettings;
        private DelegateCommand _amountChangedCommand;
        private DelegateCommand _previewAmountChangedCommand;

        private DelegateCommand _updateWithCurrentSettingsCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _renameCommand;
        private DelegateCommand _showInFolderCommand;
        private DelegateCommand _exportCommand;
        /// <summary>
        /// Starts at 100; both the setter and AmountChanged ignore writes of the current value.
        /// </summary>
        private int _amount = 100;
        /// <summary>
        /// Replaced on every non-selected mouse enter and cancelled on mouse leave; null until the
        /// first such enter.
        /// </summary>
        private CancellationTokenSource _token;

        public PresetItemViewModel(PresetsListViewModel parent, IPresetItemModel model,
            BitmapSource previewBitmapSource, IDispatcher dispatcher)
        {
            Model = model.OrThrowIfNull(nameof(model));

            _parent = parent;
            _dispatcher = dispatcher;

            PictureSource = previewBitmapSource;
            Model.ImageSourceChanged += OnImageSourceChanged;

            // Must run after Model is assigned because it reads Model.IsUserPreset; for other
            // presets the menu stays null.
            InitPresetMenuModel();
        }

        public bool IsUserPreset => Model.IsUserPreset;

        public IPresetItemModel Model { get; }

        public BitmapSource PictureSource
        {
            get => _pictureSource;
            set
            {
                if (_pictureSource == value)
                {
                    return;
                }

                _pictureSource = value;
                RaisePropertyChanged();
            }
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuLayerSettings
        {
            get => _popupMenuLayerSettings;
            set
            {
                // Unlike PictureSource, this setter raises PropertyChanged even when the same
                // collection is assigned.
                _popupMenuLayerSettings = value;
                RaisePropertyChanged();
            }
        }

        public string Name
        {
            get => Model.DTO.Name;

            set
            {
                Model.DTO.Name = value;
                RaisePropertyChanged();
            }
        }

        public int Amount
        {
            get => _amount;
            set
            {
                if (value == _amount)
                {
                    return;
                }

                _amount = value;
                RaisePropertyChanged();
            }
        }

        public bool IsFavorite
        {
            get => Model.DTO.IsFavorite;
            set
            {
                // The DTO is updated before the parent is told, so UpdateFavorite already sees the
                // new flag on the DTO it receives.
                Model.DTO.IsFavorite = value;
                _parent.UpdateFavorite(Model.DTO, value);
                RaisePropertyChanged();
            }
        }

        public DelegateCommand AmountChangedCommand => _amountChangedCommand ?? (_amountChangedCommand = new DelegateCommand(AmountChangedCommandExecute));
        public DelegateCommand PreviewAmountChangedCommand => _previewAmountChangedCommand ?? (_previewAmountChangedCommand = new DelegateCommand(PreviewAmountChangedCommandExecute));

        public DelegateCommand UpdateWithCurrentSettingsCommand => _updateWithCurrentSettingsCommand ?? (_updateWithCurrentSettingsCommand = new DelegateCommand(UpdateWithCurrentSettingsCommandExecute));
        public DelegateCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute));
        public DelegateCommand RenameCommand => _renameCommand ?? (_renameCommand = new DelegateCommand(RenameCommandExecute));
        public DelegateCommand ShowInFolderCommand => _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInfolderCommandExecute));
        public DelegateCommand ExportCommand => _exportCommand ?? (_exportCommand = new DelegateCommand(ExportCommandExecute));

        /// <summary>
        /// Each read builds a new command, unlike the cached commands above.
        /// </summary>
        public ICommand MouseEnterCommand => new DelegateCommand(OnMouseEnter);
        public ICommand MouseLeaveCommand => new DelegateCommand(OnMouseLeave);
        public bool IsSelected { private get; set; }

        /// <summary>
        /// True until OnMouseLeave cancels the current token; it is only read inside OnMouseEnter
        /// after that token has been created.
        /// </summary>
        private bool IsMouseOver => !_token.IsCancellationRequested;

        private async void OnMouseEnter()
        {
            // A selected item leaves preview-look mode instead of starting a hover preview, and no
            // new token is created.
            if (IsSelected)
            {
                _parent.ExitPreviewLookMode();
                return;
            }

            _token = new CancellationTokenSource();

            await Task.Delay(DelayBetweenUserMoveMs);
            // Example: enter at 0 ms and leave at 60 ms cancels the token, so this check returns
            // after the 100 ms delay without generating anything.
            if (!IsMouseOver)
            {
                return;
            }

            // The token lets a leave abort generation, and the second check covers a leave that
            // happens during it. ConfigureAwait(false) means the rest of the method, including
            // SetImagePreviewLook, may run off the calling thread.
            var preview = await Model.GeneratePreviewAsync(_token).ConfigureAwait(false);
            if (!IsMouseOver)
            {
                return;
            }

            _parent.SetImagePreviewLook(preview);
        }

        private void OnMouseLeave()
        {
            // The null-conditional covers a leave that arrives before any enter has created a
            // token.
            _token?.Cancel();
        }

        private void ExportCommandExecute()
        {
            var dialog = new SaveFileDialog
            {
                Title = "Export look".Translate(),
                DefaultExt = AppSettings.GetPresetExtension(false),
                Filter = Model.GetPresetDialogFilter(),
                AddExtension = true
            };

            // Cancelling the dialog exports nothing; on OK the parent copies the preset to the
            // chosen path.
            if (dialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            _parent.CopyCustomPreset(Model.DTO, dialog.FileName);
        }

        /// <summary>
        /// Example: with Amount at 100, calling this with 100 does nothing, while calling it with
        /// 50 raises the change and passes 50 to the model.
        /// </summary>
        public void AmountChanged(int amount)
        {
            if (Amount == amount)
            {
                return;
            }

            Amount = amount;
            Model.SetAmount(Amount);
        }

        private void InitPresetMenuModel()
        {
            if (!Model.IsUserPreset)
            {
                return;
            }

            // Assigning the field rather than the property avoids raising PropertyChanged during
            // construction; the items are then added through the getter.
            _popupMenuLayerSettings = new ObservableCollection<ICommonMenuItem>();

            PopupMenuLayerSettings.Add(new MenuSelectableItem("Update with Current Settings".Translate(), UpdateWithCurrentSettingsCommand));
            PopupMenuLayerSettings.Add(new MenuSeparator());
            PopupMenuLayerSettings.Add(new MenuSelectableItem("Delete".Translate(), DeleteCommand));
            PopupMenuLayerSettings.Add(new MenuSelectableItem("Rename".Translate(), RenameCommand));
            PopupMenuLayerSettings.Add(new MenuSelectableItem("Show in Folder".Translate(), ShowInFolderCommand));
            PopupMenuLayerSettings.Add(new MenuSeparator());
            PopupMenuLayerSettings.Add(new MenuSelectableItem("Export".Translate(), ExportCommand));
        }

        private void AmountChangedCommandExecute()
        {
            // Commits the slider value and lets the parent apply it. A newer slider movement can
            // cancel this update, and the resulting OperationCanceledException is swallowed.
            try
            {
                Model.SetAmount(Amount);
                _parent.UpdatePresetAmount(Model);
            }
            catch (OperationCanceledException)
            {
                Debug.WriteLine("Slider process was canceled. The reason is new users movement.");
                // User has moved slider again too quickly for the process to complete -> just skipping
            }
        }

        private void PreviewAmountChangedCommandExecute()
        {
            // Live slider variant: it pushes the amount and asks the parent only for a preview
            // update.
            Model.SetAmount(Amount);
            _parent.PreviewUpdateAmount(Model);
        }

        private void UpdateWithCurrentSettingsCommandExecute()
        {
            _parent.UpdatePreset(this);
        }

        private void OnImageSourceChanged(BitmapSource bitmap)
        {
            // The model's event may fire on any thread, so the assignment is posted through the
            // dispatcher instead of being made on the raising thread.
            _dispatcher.InvokeAsync(() => PictureSource = bitmap);
        }

        private void DeleteCommandExecute()
        {
            var result = new DeleteLookView(this).ShowView();

            // ShowView returns a nullable bool; only an explicit true deletes, and null or false
            // leaves the preset.
            if (result.HasValue && result.Value)
            {
                _parent.DeletePreset(this);
            }
        }

        private void RenameCommandExecute()
        {
            _parent.RenamePreset(this);
        }

        private void ShowInfolderCommandExecute()
        {
            Model.ShowInFolder();
        }
    }
}
