/*
 * View model behind a list of presets. It keeps one PresetItemViewModel per preset model of the
 * selected group, tracks the selection, and forwards rename, favorite, copy, delete, update and
 * amount actions to IPresetsListModel. Init wires the mediator's preset commands to this class and
 * subscribes to the model's document, layer, history, preview and group events. Most of those
 * handlers rebuild the list through UpdatePresetsFromCurrentLayer, reselect through
 * TrySelectPresetForLayer, and then ask the model to refresh previews for the new items.
 * SelectedIndex uses -1 for no selection and drives the overlay command, while hover commands
 * switch between the Develop and PreviewLook modules.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

using Prism.Commands;
using Unity;

using Sydalin.CreateNewUserPresetDialog.ViewModels;

using Common.Core.DataModels;
using Common.Core.DataModels.Parameters;
using Common.Core.Enums;
using Common.Core.Helpers.OperationsHelper;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;

using Common.Infrastructure.Logics.Special;
using Common.UI.Interfaces.MenuItems;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;

using Common.PresetsList.Views;
using Common.PresetsList.Models.Interfaces;

using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI.DataModels;
using Common.PresetsList.Models;
using Common.Settings;
using Common.Web.Helpers;

namespace Common.PresetsList.ViewModels {
    public class PresetsListViewModel : ObservableItem {

        private readonly IPresetsListModel _presetsListModel;
        private CreateNewUserPresetViewModel _newPresetViewModel;

        private readonly IPresetsService _presetsService;

        private DelegateCommand _overlayPresetCommand;
        private DelegateCommand _createNewPresetCommand;

        private ObservableCollection<ICommonMenuItem> _popupMenuLooksSettings;

        private GroupPresetsViewModel _groupPresetsViewModel;

        private int _selectedIndex;
        private PresetItemViewModel _selectedItem;

        private string _emptyListName;

        private readonly IDispatcher _dispatcher;
        private readonly IAdjustmentManager _adjustmentManager;
        private DelegateCommand _revertToOriginalCommand;

        /// <summary>
        /// The service and the list model go through OrThrowIfNull, while dispatcher and
        /// adjustmentManager are stored as given. Init must run last, because it subscribes to the
        /// model and builds the first list, which uses every field assigned above.
        /// </summary>
        [InjectionConstructor] public PresetsListViewModel(IPresetsService presetsService,
                                                           IPresetsListModel presetsListModel,
                                                           IDispatcher dispatcher,
                                                           IAdjustmentManager adjustmentManager) {
            _presetsService = presetsService.OrThrowIfNull(nameof(presetsService));
            _presetsListModel = presetsListModel.OrThrowIfNull(nameof(presetsListModel));
            _dispatcher = dispatcher;
            _adjustmentManager = adjustmentManager;

            Init();
        }

        /// <summary>
        /// Has no change notification of its own. Init creates the collection once, and later code
        /// only mutates that same instance with Clear, Add, Insert and Remove, so bound views
        /// follow the collection's own change events.
        /// </summary>
        public ObservableCollection<PresetItemViewModel> PresetItems {
            get; set;
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuLooksSettings {
            get { return _popupMenuLooksSettings; }
            set {
                _popupMenuLooksSettings = value;
                RaisePropertyChanged(nameof(PopupMenuLooksSettings));
            }
        }

        

        public string EmptyListName {
            get { return _emptyListName; }
            set {
                if (_emptyListName != value) {
                    _emptyListName = value;
                    RaisePropertyChanged(nameof(EmptyListName));
                }
            }
        }

        public GroupPresetsViewModel GroupPresetsViewModel {
            get { return _groupPresetsViewModel; }
            set {
                if (_groupPresetsViewModel != value) {
                    _groupPresetsViewModel = value;
                    RaisePropertyChanged(nameof(GroupPresetsViewModel));
                }
            }
        }

        /// <summary>
        /// A value of -1 marks no selection throughout this class. Any change re-queries
        /// OverlayPresetCommand, whose CanExecute is SelectedIndex &gt;= 0.
        /// </summary>
        public int SelectedIndex {
            get { return _selectedIndex; }
            set {
                if (_selectedIndex != value) {
                    _selectedIndex = value;
                    RaisePropertyChanged(nameof(SelectedIndex));
                    OverlayPresetCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public PresetItemViewModel SelectedItem {
            get { return _selectedItem; }
            set {
                if (_selectedItem != value) {
                    _selectedItem = value;
                    // SelectPreset is async void, so the setter returns before the model finishes
                    // selecting. A null item passes a null DTO to the model.
                    SelectPreset(_presetsListModel, _selectedItem?.Model.DTO);
                    RaisePropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public DelegateCommand OverlayPresetCommand {
            // Commands are created lazily and cached, so RaiseCanExecuteChanged reaches the same
            // instance that the view bound to.
            get { return _overlayPresetCommand ?? (_overlayPresetCommand = new DelegateCommand(OverlayPresetCommandExecute, OverlayPresetCommandCanExecute)); }
        }


        public DelegateCommand ShowCreateNewPresetWindowCommand {
            get { return _createNewPresetCommand ?? (_createNewPresetCommand = new DelegateCommand(CreateNewPresetCommandExecute, PresetCommandCanExecute)); }
        }

        /// <summary>
        /// These build a new DelegateCommand on every get. They have no CanExecute, so nothing
        /// needs a cached instance.
        /// </summary>
        public ICommand MouseEnterCommand => new DelegateCommand(OnMouseEnterCommand);
        public ICommand MouseLeaveCommand => new DelegateCommand(OnMouseLeaveCommand);

        public DelegateCommand RevertToOriginalCommand {
            get { return _revertToOriginalCommand ?? (_revertToOriginalCommand = new DelegateCommand(OnRevertToOriginal, PresetCommandCanExecute)); }
        }

        /// <summary>
        /// Navigates back only when PreviewLook is the current module, so calling this from any
        /// other module does nothing.
        /// </summary>
        public void ExitPreviewLookMode() {
            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.PreviewLook)) {
                NavigationManager.Instance.NavigateToPreviousModule();
            }
        }

        public void SetImagePreviewLook(BitmapSource pictureSource) {
            // Enters preview-look mode first, which happens only if Develop is current, and then
            // passes the image to the model.
            OnMouseEnterCommand();
            _presetsListModel.SetImagePreviewLook(pictureSource);
        }

        /// <summary>
        /// Shows the rename dialog modally with a container-resolved view model seeded with the
        /// current name. A null or false dialog result aborts the rename.
        /// </summary>
        internal void RenamePreset(PresetItemViewModel itemViewModel) {
            var viewModel = IOContainer.Instance.Resolve<RenamePresetViewModel>();
            viewModel.Name = itemViewModel.Name;

            var view = new RenamePresetView {
                                                DataContext = viewModel
                                            };

            bool? result = view.ShowView();
            if (result == null || result == false) {
                return;
            }

            // The name is cleaned before saving. The item's displayed Name changes only if the
            // model reports success. A false result is treated as a permission problem, and the
            // user is offered a restart with admin rights.
            string correctName = NamingHelper.ReplaceIllegalChartersInPresetName(viewModel.Name);
            if (_presetsListModel.RenamePreset(itemViewModel.Model, correctName)) {
                itemViewModel.Name = correctName;
            } else {
                AskAdminPermission(_presetsListModel);
            }
        }

        internal void UpdateFavorite(IFiltersGroupDTO preset, bool value) {
            _presetsListModel.UpdateFavorite(preset, value);

            // When a preset is unfavorited while the Favorites group is shown, its item is removed
            // locally by matching Uuid instead of rebuilding the list. Other groups keep the item.
            if (value == false &&
                _presetsListModel.GetSelectedPresetGroup() == DefaultGroup.FAVORITES_ID) {
                PresetItemViewModel targetItem = PresetItems.FirstOrDefault(i => i.Model.DTO.Uuid.Equals(preset.Uuid));
                if (targetItem != null) {
                    PresetItems.Remove(targetItem);
                }
            }
        }

        internal void CopyCustomPreset(IFiltersGroupDTO preset, string newPlacePath) {
            if (_presetsListModel.CopyCustomPreset(preset, newPlacePath) == false) {
                AskAdminPermission(_presetsListModel);
            }
        }

        /// <summary>
        /// The model deletes the preset first, then OnDeletePreset clears the selection and drops
        /// the item from the list.
        /// </summary>
        internal void DeletePreset(PresetItemViewModel itemModel) {
            _presetsListModel.DeleteCustomPreset(itemModel.Model.DTO);
            OnDeletePreset(this, itemModel);
        }

        /// <summary>
        /// Updating means deleting the custom preset and its item, then having the model recreate
        /// it by name. The new item is inserted at model.Position, which must be between 0 and
        /// PresetItems.Count, because ObservableCollection.Insert throws otherwise.
        /// </summary>
        internal void UpdatePreset(PresetItemViewModel itemViewModel) {
            _presetsListModel.DeleteCustomPreset(itemViewModel.Model.DTO);
            OnDeletePreset(this, itemViewModel);

            var model = _presetsListModel.UpdatePreset(itemViewModel.Model.DTO.Name);
            if (model != null) {
                var viewModel = new PresetItemViewModel(this, model, _presetsListModel.PreviewImage, _dispatcher);
                PresetItems.Insert(model.Position, viewModel);
            }
        }

        internal void PreviewUpdateAmount(IPresetItemModel itemModel) {
            _presetsListModel.PreviewUpdateAmount(itemModel);
        }

        internal void UpdatePresetAmount(IPresetItemModel itemModel) {
            _presetsListModel.UpdatePresetAmount(itemModel);
        }

        private void Init() {
            _newPresetViewModel = new CreateNewUserPresetViewModel();

            PresetItems = new ObservableCollection<PresetItemViewModel>();
            // Routes the mediator's select-by-index, next, previous and create actions to this
            // view model, so commands raised elsewhere act on this list.
            var presetMediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands;
            presetMediator.SetPreset.ActionExecute = SelectPresetByIndex;
            presetMediator.SelectNext.ActionExecute = SelectNext;
            presetMediator.SelectPrevious.ActionExecute = SelectPrevious;
            presetMediator.CreatePreset.ActionExecute = CreatePreset;


            _presetsListModel.DocumentLoaded += OnDocumentLoaded;
            _presetsListModel.DocumentUnloaded += OnDocumentUnloaded;
            _presetsListModel.CurrentLayerCanged += OnCurrentLayerChanged;
            _presetsListModel.FiltersAmountChanged += OnFiltersAmountChanged;
            _presetsListModel.FiltersInLayerCanged += OnFiltersInLayerChanged;

            _presetsListModel.GroupPresetChanged += OnGroupPresetChanged;
            _presetsListModel.RequestPreviewUpdate += OnRequestPreviewUpdate;
            _presetsListModel.RequestPreviewForceUpdate += OnRequestPreviewForceUpdate;
            _presetsListModel.RequestPreviewForceUpdateWithoutUI += OnRequestPreviewForceUpdateWithoutUI;
            _presetsListModel.HistoryStepChanged += OnHistoryStepChanged;
            _presetsListModel.PreviewUpdateWithoutRequestPreset += OnPreviewUpdateWithoutRequestPreset; 

            // Assigned to the field, not the property, so no PropertyChanged fires during
            // construction. It must exist before UpdatePresetItems runs below, which calls
            // SelectGroupInUi and reads SelectedGroup through UpdateListName.
            _groupPresetsViewModel = new GroupPresetsViewModel(_presetsListModel) {
                                                                                       SelectedGroupChanged = SelectedGroupChanged,
                                                                                       DeleteGroup = DeletePresetsPack
                                                                                   };

            string titleOverlay = ApplicationHelper.IsAurora ? TranslatorExtension.Translate("+ Overlay Aurora HDR Look")
                                                             : TranslatorExtension.Translate("+ Overlay Sydalin Look");
            PopupMenuLooksSettings = new ObservableCollection<ICommonMenuItem>
                                     {
                                         new MenuSelectableItem(titleOverlay, OverlayPresetCommand)
                                     };

            // The first list comes from the group the model reports as selected.
            int idGroup = _presetsListModel.GetSelectedPresetGroup();
            IEnumerable<IPresetItemModel> presets = _presetsListModel.CreateOrUpdateGroupPreset(idGroup);

            UpdatePresetItems(this, presets, idGroup);

            // The field starts at 0, so assigning -1 counts as a change: it raises PropertyChanged
            // and disables the overlay command until something is selected.
            SelectedIndex = -1;
        }

        /// <summary>
        /// Ignored when canUpdate is false. Otherwise the list is rebuilt and reselected. Both
        /// commands that depend on the current layer's changed filters are re-queried.
        /// </summary>
        private void OnHistoryStepChanged(bool canUpdate) {
            if (canUpdate) {
                UpdatePresetsFromCurrentLayer(this, _presetsListModel);
                TrySelectPresetForLayer();
                ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
                RevertToOriginalCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Unlike OnRequestPreviewForceUpdate, this skips the list rebuild and forces previews for
        /// the items already shown.
        /// </summary>
        private void OnRequestPreviewForceUpdateWithoutUI() {
            _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
        }

        private void OnRequestPreviewUpdate() {
            _presetsListModel.UpdatePreviewPresets(GetModels(PresetItems));
        }

        private void OnPreviewUpdateWithoutRequestPreset(BitmapSource image) {
            _presetsListModel.UpdatePreviewWithoutRequestPreset(image, GetModels(PresetItems));
        }

        /// <summary>
        /// Rebuilds the list first, so the forced previews are made for the current group's items
        /// rather than the old ones.
        /// </summary>
        private void OnRequestPreviewForceUpdate() {
            UpdatePresetsFromCurrentLayer(this, _presetsListModel);
            _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
        }

        /// <summary>
        /// The tuple comes from the mediator's CreatePreset action. A Position inside the list
        /// inserts the new item there. Anything else is appended: for example, with 5 items, a
        /// Position of 5 or -1 uses Add. The new item then becomes the selection by index.
        /// </summary>
        private void CreatePreset((string name, bool isFavorite) param) {
            var model = _presetsListModel.CreatePreset(param.name, param.isFavorite, GetModels(PresetItems));
            if (model != null) {
                var viewModel = new PresetItemViewModel(this, model, _presetsListModel.PreviewImage, _dispatcher);
                if (model.Position >= 0 && model.Position < PresetItems.Count) {
                    PresetItems.Insert(model.Position, viewModel);
                } else {
                    PresetItems.Add(viewModel);
                }

                SelectedIndex = PresetItems.IndexOf(viewModel);
            }
        }

        private void OnFiltersInLayerChanged(ILayer layer) {
            TrySelectPresetForLayer();
        }

        /// <summary>
        /// Ignored when parameters or SelectedItem is null. Amount is scaled by 100 and truncated,
        /// so 0.756 becomes 75. The value is written to the item and its model, then pushed to the
        /// layer.
        /// </summary>
        private void OnFiltersAmountChanged(FiltersAmountChangedParameters parameters) {
            if (parameters != null && SelectedItem != null) {
                SelectedItem.Amount = (int)(parameters.Amount * 100);
                SelectedItem.Model.SetAmount(SelectedItem.Amount);
                _presetsListModel.UpdateLayerPresetAmount(SelectedItem.Model);
            }
        }

        /// <summary>
        /// A new layer can belong to a different document group, so the list is rebuilt before the
        /// layer's preset is reselected and previews are forced for the new items.
        /// </summary>
        private void OnCurrentLayerChanged(ILayer layer) {
            UpdatePresetsFromCurrentLayer(this, _presetsListModel);
            TrySelectPresetForLayer();
            _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));

            ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
        }

        private void OnDocumentLoaded(IImageDocument document) {
            // Returns without changes when there is no document or it has no ImageStorage.
            if (document?.ImageStorage == null) {
                return;
            }

            UpdatePresetsFromCurrentLayer(this, _presetsListModel);
            
            TrySelectPresetForLayer();
            _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));

            // In plugin mode the model may supply a preset to apply. It goes straight to the model
            // and does not change SelectedIndex.
            if (_presetsListModel.TryGetPresetIfPluginMode(out IFiltersGroupDTO preset)) {
                SelectPreset(_presetsListModel, preset);
            }
            
            ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Clears the selection. The create command is re-queried, and its CanExecute is false
        /// without a document. Previews are refreshed for the items still listed.
        /// </summary>
        private void OnDocumentUnloaded(IImageDocument document) {
            SelectedIndex = -1;
            ShowCreateNewPresetWindowCommand.RaiseCanExecuteChanged();
            _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
        }

        /// <summary>
        /// The model picks the item matching the current layer from the shown list. Its index
        /// becomes the selection, and the layer's amount is copied onto SelectedItem. With no
        /// match, the selection is cleared to -1.
        /// </summary>
        private void TrySelectPresetForLayer() {
            PresetItemViewModel itemViewModel = _presetsListModel.GetPresetForCurrentLayer(PresetItems);
            if (itemViewModel != null) {
                SelectedIndex = PresetItems.IndexOf(itemViewModel);
                SelectedItem.Amount = _presetsListModel.GetPresetAmountForLayer();
            } else {
                SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Returns a lazy projection, so each consumer that enumerates it sees PresetItems as they
        /// are at that moment.
        /// </summary>
        private static IEnumerable<IPresetItemModel> GetModels(IEnumerable<PresetItemViewModel> viewModels) {
            return viewModels.Select(i => i.Model);
        }

        private async static void SelectPreset(IPresetsListModel model, IFiltersGroupDTO presetItem) {
            await model.PresetSelectedAsync(presetItem);
        }

        /// <summary>
        /// Clamps at the first item: from -1 or 0 the result is 0.
        /// </summary>
        private void SelectPrevious() {
            SelectedIndex = Math.Max(SelectedIndex - 1, 0);
        }

        private void SelectNext() {
            // Clamps at the last item. From -1 it moves to 0. With an empty list, Count - 1 is -1,
            // so the selection stays -1.
            SelectedIndex = Math.Min(SelectedIndex + 1, PresetItems.Count - 1);
        }

        /// <summary>
        /// Out-of-range indexes are ignored. Asking for the index that is already selected toggles
        /// it off: index 2 while 2 is selected gives -1.
        /// </summary>
        private void SelectPresetByIndex(int index) {
            if (index < 0 || index > PresetItems.Count - 1) {
                return;
            }

            if (SelectedIndex != index) {
                SelectedIndex = index;
            } else {
                SelectedIndex = -1;
            }
        }

        /// <summary>
        /// Ignored when GroupPresets is null. Otherwise the group list is always refreshed. Only
        /// when the reported group differs from the model's current one is it saved as the last
        /// selected group and the list rebuilt with forced previews.
        /// </summary>
        private void OnGroupPresetChanged(PresetsGroupChangedParameters param) {
            if (param.GroupPresets != null) {
                _groupPresetsViewModel.SetGroupsPreset(param.GroupPresets);
                if (param.SelectedGroupId != _presetsListModel.GetSelectedPresetGroup()) {
                    CommonSettings.Instance.SetLastSelectedGroupPresetId(param.SelectedGroupId);

                    UpdatePresetsFromCurrentLayer(this, _presetsListModel);
                    _presetsListModel.ForceUpdatePreviewPresets(GetModels(PresetItems));
                    // A message is shown only when a FilePath came with the change. Under IsAurora
                    // it always reports success. Otherwise the two incompatibility results get
                    // their own messages, and any other result reports success using the file name
                    // without its extension.
                    if (!String.IsNullOrEmpty(param.FilePath)) {
                        string message, title;
                        if (ApplicationHelper.IsAurora) {
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(param.FilePath);
                            message = string.Format(TranslatorExtension.Translate("'{0}' has been successfully added.\nYou can access these Aurora HDR looks from the Aurora HDR looks panel."), fileName);
                        } else if (param.AddPresetsResult == AddPresetsResultEnum.LowCompatibilityLevel) {
                            message = TranslatorExtension.Translate("We’re sorry, but these Looks are not compatible with <AppName>");
                        } else if (param.AddPresetsResult == AddPresetsResultEnum.MostFilterNotCompatible) {
                            message = TranslatorExtension.Translate("We’re sorry, but some of these Looks are not compatible with <AppName>");
                        } else {
                            string fileName = System.IO.Path.GetFileNameWithoutExtension(param.FilePath);
                            message = string.Format(TranslatorExtension.Translate("'{0}' has been successfully added.\nYou can access these Sydalin looks from the Sydalin looks panel."), fileName);
                        }
                        title = ApplicationHelper.AppInfo.AppName;

                        MessageBox.Show(message, title);
                    }
                }
            }
        }

        /// <summary>
        /// Starts from the group selected in the UI, or the app's default group id when none is
        /// selected. The Favorites group and group 1 are kept as chosen. Any other group is
        /// replaced by the group the model reads from the current document.
        /// </summary>
        private void UpdatePresetsFromCurrentLayer(PresetsListViewModel viewModel, IPresetsListModel model) {
            int idGroup;
            int currentGroup = viewModel.GroupPresetsViewModel.SelectedGroup?.IdGroup ?? ApplicationHelper.AppInfo.DefaultPresetGroupId;
            if (currentGroup != DefaultGroup.FAVORITES_ID && currentGroup != 1) {
                idGroup = model.GetSelectedPresetGroupFromDocument();
            } else {
                idGroup = currentGroup;
            }

            IEnumerable<IPresetItemModel> presets = model.CreateOrUpdateGroupPreset(idGroup);
            UpdatePresetItems(viewModel, presets, idGroup);
        }

        /// <summary>
        /// Returns unchanged when the list or the item is null. The selection is cleared before the
        /// lookup, so it is cleared even when no equal item is found.
        /// </summary>
        private static void OnDeletePreset(PresetsListViewModel listViewModel, PresetItemViewModel itemViewModel) {
            if (listViewModel.PresetItems == null) {
                return;
            }

            if (itemViewModel == null) {
                return;
            }

            listViewModel.SelectedIndex = -1;
            var model = listViewModel.PresetItems.FirstOrDefault(item => item.Equals(itemViewModel));
            if (model == null) {
                return;
            }

            listViewModel.PresetItems.Remove(model);

            UpdateListName(listViewModel);
        }

        /// <summary>
        /// Callback from GroupPresetsViewModel. It persists the choice, rebuilds the list, and then
        /// reads SelectedGroup for the analytics name, so SelectedGroup must be non-null once
        /// UpdatePresetItems has selected the group.
        /// </summary>
        private void SelectedGroupChanged(int idGroup) {
            CommonSettings.Instance.SetLastSelectedGroupPresetId(idGroup);

            IEnumerable<IPresetItemModel> presets = _presetsListModel.CreateOrUpdateGroupPreset(idGroup);
            UpdatePresetItems(this, presets, idGroup);

            string groupName = _groupPresetsViewModel.SelectedGroup.GroupModel.OriginalName;

            // Not awaited, so sending the event does not delay the group switch.
            Analytics.SendAsync(AnalyticsEventsEnum.PresetsGroupChangedEvent, groupName, "");
        }

        /// <summary>
        /// A null sequence keeps the current items. Otherwise the list is cleared and refilled,
        /// with each item sharing the model's PreviewImage and this dispatcher. In both cases the
        /// group is selected in the UI and the empty-list text is recomputed.
        /// </summary>
        private void UpdatePresetItems(PresetsListViewModel viewModel, IEnumerable<IPresetItemModel> itemModels, int groupId) {
            if (itemModels != null) {
                viewModel.PresetItems.Clear();

                foreach (var itemModel in itemModels) {
                    
                    var itemViewModel = new PresetItemViewModel(viewModel, itemModel, _presetsListModel.PreviewImage, _dispatcher);
                    viewModel.PresetItems.Add(itemViewModel);
                }
            } else {
                GetModels(viewModel.PresetItems);
            }

            viewModel.GroupPresetsViewModel.SelectGroupInUi(groupId);
            UpdateListName(viewModel);
        }

        /// <summary>
        /// Text appears only when the list is empty and a group is selected. The no-category and
        /// Favorites groups get their own messages, and any other group gets an empty string.
        /// </summary>
        private static void UpdateListName(PresetsListViewModel viewModel) {
            if (viewModel.PresetItems.Count > 0 || viewModel.GroupPresetsViewModel.SelectedGroup == null) {
                viewModel.EmptyListName = string.Empty;
                return;
            }

            switch (viewModel.GroupPresetsViewModel.SelectedGroup.IdGroup) {
                case DefaultGroup.NO_CATEGORY_ID:
                    viewModel.EmptyListName = ApplicationHelper.IsAurora
                                                  ? TranslatorExtension.Translate("You have no custom user Aurora HDR looks")
                                                  : TranslatorExtension.Translate("You have no custom user Sydalin Looks");
                    break;
                case DefaultGroup.FAVORITES_ID:
                    viewModel.EmptyListName = ApplicationHelper.IsAurora
                                                  ? TranslatorExtension.Translate("You have no favorite Aurora HDR looks")
                                                  : TranslatorExtension.Translate("You have no favorite Sydalin Looks");
                    break;
                default:
                    viewModel.EmptyListName = string.Empty;
                    break;
            }
        }

        private void DeletePresetsPack(GroupPreset group) {
            _presetsListModel.DeleteCustomPresetsGroup(group);
        }


        /// <summary>
        /// A cancelled overlay raises OperationCanceledException, which is swallowed so cancelling
        /// ends quietly. Other exceptions still propagate.
        /// </summary>
        private void OverlayPresetCommandExecute() {
            try {
                _presetsListModel.OverlayPreset();
            }
            catch (OperationCanceledException) {}
        }

        private bool OverlayPresetCommandCanExecute() {
            return SelectedIndex >= 0;
        }

        private void CreateNewPresetCommandExecute() {
            _newPresetViewModel.ShowWindow(_presetsListModel.ImageDocument,_presetsService);
        }

        /// <summary>
        /// True only when a document is loaded and its current layer's filters report a change. A
        /// null layer yields null, which is not equal to true, so the result is false. The
        /// create-new and revert commands share this check.
        /// </summary>
        private bool PresetCommandCanExecute() {
            IImageDocument currentDocument = _presetsListModel.ImageDocument;
            return currentDocument != null && currentDocument.CurrentLayer?.FiltersGroup.GetIsAnyFilterChanged() == true;
        }

        /// <summary>
        /// Choosing OK asks the model to restart with admin rights. Cancel leaves everything as it
        /// was.
        /// </summary>
        private static void AskAdminPermission(IPresetsListModel model) {
            string message = string.Format(TranslatorExtension.Translate("You need to run <AppName> as Administrator. Application will restart and system may ask you Administrator password to perform this action."));

            if (MessageBox.Show(message, "", MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                model.RestartAppWithAdminRights();
            }
        }

        /// <summary>
        /// Hovering enters PreviewLook only from Develop. Leaving returns to the previous module
        /// only while PreviewLook is current.
        /// </summary>
        private void OnMouseEnterCommand() {
            if (NavigationManager.Instance.IsCurrentModule(NavigationToViewEnum.Develop)) {
                NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.PreviewLook);
            }
        }

        private void OnMouseLeaveCommand() {
            ExitPreviewLookMode();
        }

        private void OnRevertToOriginal() {
            // The reset starts without being awaited, so the command returns at once.
            _adjustmentManager.ResetAdjustmentForSelectedImageAsync();
        }

    }
}
