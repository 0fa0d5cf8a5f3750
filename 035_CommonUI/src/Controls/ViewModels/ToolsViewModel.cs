/*
 * Drives the tools toolbar and its tool-mode popup menu. On construction it takes the shared
 * command mediator, creates a ToolsModesModel and registers callbacks with it. It then sets crop
 * button visibility and builds the menu. The model's navigation callback checks the menu item and
 * the crop toggle that match the new view. The load-state callback sets a flag, and each tool's
 * can-execute check combines that flag with the mediator's own command check.
 */
namespace Common.UI.Controls.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Linq;

    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Infrastructure.Mediators;
    using Common.Localizer.Helpers;
    using Common.MVVM;
    using Common.Plugin;
    using Common.UI.Controls.Models;
    using Common.UI.DataModels;
    using Common.UI.Extensions;
    using Common.UI.Interfaces.MenuItems;
    using Common.UI.Properties;

    using Prism.Commands;
    using Prism.Events;
    
    public partial class ToolsViewModel : ObservableItem
    {
        /// <summary>
        /// Both flags start as true, so tools count as enabled until told otherwise.
        /// </summary>
        private bool _isToolsBesidesCropEnabled = true;
        private bool _isManipulationEnabled = true;

        private bool _cropIsChecked;
        private bool _isCropButtonVisible;

        private ToolsModesModel _toolsModesModel;
        private ICommonCommandMediatorContainer _mediatorContainer;
        private ObservableCollection<ICommonMenuItem> _toolsModesPopupMenu;
        private DelegateCommand<bool?> _cropCommand;
        private DelegateCommand _cropToolsModeCommand;
        private DelegateCommand _cloneToolsStampModeCommand;
        private DelegateCommand _eraseToolsModeCommandCommand;
        /// <summary>
        /// Set only when the crop item is added to the menu, so it stays null for the Photoshop
        /// plugin.
        /// </summary>
        private ICommonMenuItem _cropMenuItem;

        public ObservableCollection<ICommonMenuItem> ToolsModesPopupMenu
        {
            get => _toolsModesPopupMenu;
            set
            {
                _toolsModesPopupMenu = value;
                RaisePropertyChanged(nameof(ToolsModesPopupMenu));
            }
        }

        public bool IsToolsBesidesCropEnabled
        {
            get => _isToolsBesidesCropEnabled;
            set
            {
                if (_isToolsBesidesCropEnabled != value)
                {
                    _isToolsBesidesCropEnabled = value;
                    RaisePropertyChanged(nameof(IsToolsBesidesCropEnabled));
                }
            }
        }

        public bool CropIsChecked
        {
            get => _cropIsChecked;
            set
            {
                if (_cropIsChecked != value)
                {
                    _cropIsChecked = value;
                    RaisePropertyChanged(nameof(CropIsChecked));
                }
            }
        }

        public bool IsCropButtonVisible
        {
            get => _isCropButtonVisible;
            set 
            { 
                _isCropButtonVisible = value;
                RaisePropertyChanged(nameof(IsCropButtonVisible));
            }
        }

        public ToolsViewModel()
        {
            Init();
        }

        /// <summary>
        /// Takes a nullable bool, so a null parameter is accepted as well as true or false.
        /// </summary>
        public DelegateCommand<bool?> CropCommand =>
                    _cropCommand ?? (_cropCommand = new DelegateCommand<bool?>(SetCropMode));

        private void Init()
        {
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _toolsModesModel = new ToolsModesModel(EventContainer.EventInstance.EventAggregator);
            _toolsModesModel.CurrentToolModeIsChangedAction = OnCurrentToolModeIsChanged;
            _toolsModesModel.ImageLoadStateChanged = OnImageLoadStateChanged;

            // Runs after the model is created, because visibility is read from the model.
            UpdateCropVisibility();

            InitToolsModesPopupMenu();
        }


        public void UpdateCropVisibility()
        {
            IsCropButtonVisible = _toolsModesModel.IsCropVisible;
        }

        public void SetCropMode(bool? isCropModeOn)
        {
            // Only true enters crop mode. False and null both navigate to Inventory.
            if (isCropModeOn.HasValue && isCropModeOn.Value)
            {
                NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Crop);
            }
            else
            {
                NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Inventory);
            }
        }

        public void SetToolsBesidesCropEnabledValue(bool isEnabled)
        {
            IsToolsBesidesCropEnabled = isEnabled;
        }

        private void InitToolsModesPopupMenu()
        {
            ToolsModesPopupMenu = new ObservableCollection<ICommonMenuItem>();

            // The crop entry is left out for the Photoshop plugin, so the menu then has two items
            // instead of three.
            if (PluginHelper.Instance.CurrentPlugin != Plugin.Enums.PluginEnum.Photoshop)
            {
                var cropIcon = Resource1.crop_tools_2x.ToBitmapImage();
                // Each item carries its NavigationToViewEnum value as item data, which
                // OnCurrentToolModeIsChanged later matches against the navigated view.
                _cropMenuItem = new MenuSelectableItem(NavigationToViewEnum.Crop, TranslatorExtension.Translate("Crop"), CropToolsModeCommand, cropIcon, 19d, 19d)
                {
                    InputGestureText = "C",
                };

                ToolsModesPopupMenu.Add(_cropMenuItem);
            }

            var cloneStampIcon = Resource1.clone_2x.ToBitmapImage();
            var eraseIcon = Resource1.Erase_2x.ToBitmapImage();

            ToolsModesPopupMenu.Add(new MenuSelectableItem(NavigationToViewEnum.CloneStamp, TranslatorExtension.Translate("Clone & Stamp"), CloneToolsStampModeCommand, cloneStampIcon, 19d, 19d) { InputGestureText = "Ctrl+J"});
            ToolsModesPopupMenu.Add(new MenuSelectableItem(NavigationToViewEnum.Erase, TranslatorExtension.Translate("Erase"), EraseToolsModeCommand, eraseIcon, 19d, 19d) { InputGestureText = "Ctrl+E"});
        }

        private void OnCurrentToolModeIsChanged(NavigationToViewEnum view)
        {
            // All items are unchecked first, so at most one item ends up checked. A view with no
            // menu item, such as Inventory, leaves every item unchecked.
            ToolsModesPopupMenu.ToList().ForEach(p => { p.IsChecked = false; });
            // The cast requires each item's ItemData to hold a NavigationToViewEnum, which every
            // item built in InitToolsModesPopupMenu does.
            ICommonMenuItem selectedPopupMenu = ToolsModesPopupMenu.FirstOrDefault(p => (NavigationToViewEnum)p.ItemData == view);

            if (selectedPopupMenu != null)
            {
                selectedPopupMenu.IsChecked = true;
            }

            // Keeps the crop toggle in line with every navigation the model reports.
            CropIsChecked = view == NavigationToViewEnum.Crop;
        }

        private void OnImageLoadStateChanged()
        {
            // Manipulation is allowed only while the image is not in preview load state.
            _isManipulationEnabled = !_toolsModesModel.IsPreviewLoadState;
        }

        private bool CanExecuteCropToolsModeCommand()
        {
            // Both the local flag and the mediator's crop command must allow it. The clone-stamp
            // and erase checks follow the same pattern.
            return _isManipulationEnabled && _mediatorContainer.ToolsCommands.Crop.CanExecute();
        }

        private bool CanExecuteCloneToolsStampModeCommand()
        {
            return _isManipulationEnabled && _mediatorContainer.ToolsCommands.CloneNStamp.CanExecute();
        }

        private bool CanExecuteEraseToolsModeCommand()
        {
            return _isManipulationEnabled && _mediatorContainer.ToolsCommands.Erase.CanExecute();
        }
    }
}
