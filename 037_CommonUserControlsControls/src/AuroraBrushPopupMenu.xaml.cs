/*
 * A WPF toggle button whose popup menu lets the user pick a brush, radial, gradient or luminosity
 * mask for the layout numbered IdLayout. Control runs through dependency-property callbacks:
 * toggling IsBrushButtonChecked shows or hides the popup, or reselects this layout, depending on
 * whether a mask module is current. Closing the popup, changing SelectedLayout and
 * module-navigation events feed back into the button and IsModeSelected state. Menu items run
 * ChangeSelectCommand first and then ask MaskModesManager to switch mode, so the owner selects the
 * layout before the mode changes.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Infrastructure.MenuItems;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Prism.Commands;
using Prism.Events;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Логика взаимодействия для AuroraBrushPopupMenu.xaml
    /// </summary>
    public partial class AuroraBrushPopupMenu : UserControl
    {
        #region Fields

        /// <summary>
        /// Taken from the shared EventContainer in the constructor and used only to subscribe to
        /// navigation events.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Copy of the last SelectedLayout seen by CheckSelected; ChangeSelect reads it to skip
        /// reselecting a layout that is already selected.
        /// </summary>
        private ILayout _selectedLayout;
        /// <summary>
        /// Each change runs CheckSelected, which keeps IsModeSelected and the button state in step
        /// with whether this control's layout is the selected one.
        /// </summary>
        public static readonly DependencyProperty SelectedLayoutProperty =
            DependencyProperty.Register(
                nameof(SelectedLayout),
                typeof(ILayout),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(OnSelectedLayoutChanged));

        public static readonly DependencyProperty ChangeSelectCommandProperty =
            DependencyProperty.Register(
                name: nameof(ChangeSelectCommand),
                propertyType: typeof(DelegateCommand<object>),
                ownerType: typeof(AuroraBrushPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty =
            DependencyProperty.Register(
                nameof(IsBrushButtonEnable),
                typeof(bool),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register(
                nameof(IsButtonVisible),
                typeof(bool),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(true));

        /// <summary>
        /// Identifier of the layout this control stands for; it is compared with ILayout.ID and
        /// passed to SetLuminosityMask.
        /// </summary>
        public static readonly DependencyProperty IdLayoutProperty =
            DependencyProperty.Register(
                nameof(IdLayout),
                typeof(uint),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(default(uint)));

        public static readonly DependencyProperty IsModeSelectedProperty =
            DependencyProperty.Register(
                nameof(IsModeSelected),
                typeof(bool),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(false));

        /// <summary>
        /// The default collection in the metadata is one instance shared by every control;
        /// InitPopupMenuList replaces it with a per-control list on Loaded.
        /// </summary>
        public static readonly DependencyProperty PopupMenuListProperty =
            DependencyProperty.Register(
                nameof(PopupMenuList),
                typeof(ObservableCollection<ICommonMenuItem>),
                typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(new ObservableCollection<ICommonMenuItem>()));

        /// <summary>
        /// Its change callback unchecks the button when the popup closes outside a mask module.
        /// </summary>
        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register(
                name: nameof(IsPopupOpen),
                propertyType: typeof(bool),
                ownerType: typeof(AuroraBrushPopupMenu),
                typeMetadata: new PropertyMetadata(false, OnIsPopupOpenChanged));

        /// <summary>
        /// Registered as private, but the public CLR wrapper still exposes it; its callback drives
        /// CheckMode.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty =
            DependencyProperty.Register(
                name: "IsBrushButtonChecked",
                propertyType: typeof(bool),
                ownerType: typeof(AuroraBrushPopupMenu),
                typeMetadata: new PropertyMetadata(OnIsBrushButtonCheckedChanged));

        #endregion Fields


        #region Properties

        public DelegateCommand<object> ChangeSelectCommand
        {
            get { return (DelegateCommand<object>)GetValue(ChangeSelectCommandProperty); }
            set { SetValue(ChangeSelectCommandProperty, value); }
        }

        public bool IsModeSelected
        {
            get { return (bool)GetValue(IsModeSelectedProperty); }
            set { SetValue(IsModeSelectedProperty, value); }
        }

        public ILayout SelectedLayout
        {
            get { return (ILayout)GetValue(SelectedLayoutProperty); }
            set { SetValue(SelectedLayoutProperty, value); }
        }

        public uint IdLayout
        {
            get { return (uint)GetValue(IdLayoutProperty); }
            set { SetValue(IdLayoutProperty, value); }
        }

        public bool IsButtonVisible
        {
            get { return (bool)GetValue(IsButtonVisibleProperty); }
            set { SetValue(IsButtonVisibleProperty, value); }
        }

        public bool IsBrushButtonEnable
        {
            get { return (bool)GetValue(IsBrushButtonEnableProperty); }
            set { SetValue(IsBrushButtonEnableProperty, value); }
        }

        public bool IsPopupOpen
        {
            get { return (bool)GetValue(IsPopupOpenProperty); }
            set { SetValue(IsPopupOpenProperty, value); }
        }

        public bool IsBrushButtonChecked
        {
            get { return (bool)GetValue(IsBrushButtonCheckedProperty); }
            set { SetValue(IsBrushButtonCheckedProperty, value); }
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuList
        {
            get { return (ObservableCollection<ICommonMenuItem>)GetValue(PopupMenuListProperty); }
            set { SetValue(PopupMenuListProperty, value); }
        }

        #endregion Properties


        #region Ctor

        public AuroraBrushPopupMenu()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;

            InitializeComponent();
            Init();

            // Gives the context menu this control's name scope, since a context menu sits outside
            // the control's visual tree and could not otherwise resolve names defined in the
            // control.
            NameScope.SetNameScope(this.contextMenu, NameScope.GetNameScope(this));
        }

        #endregion Ctor


        #region Methods

        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as AuroraBrushPopupMenu;
            if (control is null)
                return;

            control.CheckMode();
        }

        /// <summary>
        /// Unchecking always hides the popup. Checking in a mask module reselects the layout
        /// directly instead of showing the menu.
        /// </summary>
        private void CheckMode()
        {
            if (!IsBrushButtonChecked)
            {
                HidePopup();

                // Navigation to Arrow happens only when IsModeSelected is still true, so a user
                // uncheck leaves mask mode; the programmatic unchecks below clear IsModeSelected
                // first to avoid this.
                if (IsModeSelected)
                    if (IsMaskModeActive())
                        NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Arrow);
            }
            else
            {
                if (IsMaskModeActive())
                    ChangeSelect(DataContext);
                else
                    ShowPopup();
            }
        }

        private void HidePopup()
        {
            SetValue(IsPopupOpenProperty, false);
        }

        private void ShowPopup()
        {
            SetValue(IsPopupOpenProperty, true);
        }

        /// <summary>
        /// SetModeSelected, CheckedButton and UncheckedButton write only when the value differs, so
        /// they can be called freely from callbacks.
        /// </summary>
        private void SetModeSelected(bool isModeSelected)
        {
            if (IsModeSelected != isModeSelected)
                SetValue(IsModeSelectedProperty, isModeSelected);
        }

        private void CheckedButton()
        {
            if (!IsBrushButtonChecked)
                SetValue(IsBrushButtonCheckedProperty, true);
        }

        private void UncheckedButton()
        {
            if (IsBrushButtonChecked)
                SetValue(IsBrushButtonCheckedProperty, false);
        }

        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var popup = sender as AuroraBrushPopupMenu;
            if (popup is null)
                return;

            popup.CheckButtonState();
        }

        /// <summary>
        /// While the popup is open the button stays as it is; in a mask module the button stays
        /// checked after closing, because the mode is still active.
        /// </summary>
        private void CheckButtonState()
        {
            if (IsPopupOpen)
                return;

            if (!IsMaskModeActive())
                UncheckedButton();
        }

        private static void OnSelectedLayoutChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var control = sender as AuroraBrushPopupMenu;
            if (control is null)
                return;

            control.CheckSelected(control.SelectedLayout);
        }

        /// <summary>
        /// Stores the layout before checking the button, because CheckedButton reenters CheckMode
        /// and then ChangeSelect, which reads _selectedLayout.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            _selectedLayout = layout;

            // Example: IdLayout 3 and a layout with ID 5 or null: IsModeSelected goes false first,
            // then the button unchecks without triggering the Arrow navigation.
            if (layout is null || layout.ID != IdLayout)
            {
                SetModeSelected(false);
                UncheckedButton();
            }
            else
            {
                // Example: IdLayout 3, layout ID 3, current module Brush: mode selected and button
                // checked; the reentrant ChangeSelect then returns early because IDs match. If the
                // module is not a mask module, nothing changes.
                if (layout.ID == IdLayout && IsMaskModeActive())
                {
                    SetModeSelected(true);
                    CheckedButton();
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread for every module navigation. Entering a mask module marks the mode
        /// selected only if this control's button is already checked, and any other module clears
        /// both.
        /// </summary>
        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            if ((NavigationToViewEnum.Brush == mode) || (NavigationToViewEnum.Gradient == mode) ||
                (NavigationToViewEnum.Radial == mode))
            {
                if (IsBrushButtonChecked)
                    SetModeSelected(true);
            }
            else
            {
                // Clearing IsModeSelected before unchecking keeps CheckMode from navigating to
                // Arrow a second time.
                SetModeSelected(false);
                UncheckedButton();
            }
        }

        /// <summary>
        /// Brush, Gradient and Radial share one order: ChangeSelectCommand receives the menu's
        /// command parameter, then MaskModesManager switches to the chosen mode.
        /// </summary>
        private void Brush(object obj)
        {
            ChangeSelectCommand?.Execute(obj);

            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);

            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Gradient);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);

            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Radial);
        }

        /// <summary>
        /// Instead of navigating, this asks MaskModesManager to apply a luminosity mask to this
        /// control's layout.
        /// </summary>
        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);

            MaskModesManager.Instance.SetLuminosityMask(IdLayout);
        }

        /// <summary>
        /// Called with DataContext when the button is checked in a mask module; it returns early if
        /// this layout is already selected, otherwise selects it and restores the current mask
        /// mode.
        /// </summary>
        private void ChangeSelect(object obj)
        {
            if (_selectedLayout != null && _selectedLayout.ID == IdLayout)
                    return;

            ChangeSelectCommand?.Execute(obj);

            MaskModesManager.Instance.NavigateToActualMode();
        }

        private void Init()
        {
            // The final false subscribes with a weak reference, so the subscription does not by
            // itself keep the control alive.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// Only the Brush, Gradient and Radial modules count as mask modes; every other module
        /// returns false.
        /// </summary>
        private bool IsMaskModeActive()
        {
            var mode = NavigationManager.Instance.GetCurrentModule();

            switch (mode)
            {
                case NavigationToViewEnum.Brush:
                case NavigationToViewEnum.Gradient:
                case NavigationToViewEnum.Radial:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loaded can fire more than once, and each time the menu is rebuilt, rereading permissions
        /// and translations.
        /// </summary>
        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            InitPopupMenuList();
        }

        

        /// <summary>
        /// Menu order is Brush, then Radial and Gradient when permitted, then a separator and
        /// Luminosity. Example: only MaskGradient enabled gives Brush followed by Gradient Mask.
        /// </summary>
        private void InitPopupMenuList()
        {
            PopupMenuList = new ObservableCollection<ICommonMenuItem>();

            PopupMenuList.Add(
                new MenuSelectableItem
                {
                    Name = TranslatorExtension.Translate("Brush"),
                    Command = new DelegateCommand<object>(Brush),
                    ImageWidth = 15,
                    ImageHeight = 13,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/brush@2x.png",
                UriKind.Absolute)),
                });

            // Each optional item is added only when ApplicationHelper reports its permission
            // enabled; Brush has no such check.
            if (ApplicationHelper.IsEnabled(PermissionEnum.MaskRadial))
                PopupMenuList.Add(
                    new MenuSelectableItem
                    {
                        Name = TranslatorExtension.Translate("Radial Mask"),
                        Command = new DelegateCommand<object>(Radial),
                        ImageWidth = 15,
                        ImageHeight = 15,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/radial@2x.png",
                    UriKind.Absolute)),
                    });

            if (ApplicationHelper.IsEnabled(PermissionEnum.MaskGradient))
                PopupMenuList.Add(
                    new MenuSelectableItem
                    {
                        Name = TranslatorExtension.Translate("Gradient Mask"),
                        Command = new DelegateCommand<object>(Gradient),
                        ImageWidth = 15,
                        ImageHeight = 13,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Common.UserControls;component/Resources/gradient@2x.png",
                    UriKind.Absolute)),
                    });

            // The separator is added only together with the Luminosity item, so it never ends the
            // menu on its own.
            if (ApplicationHelper.IsEnabled(PermissionEnum.MaskLuminosity))
            {
                PopupMenuList.Add(
                    new MenuSeparator());
                PopupMenuList.Add(
                    new MenuSelectableItem
                    {
                        Name = TranslatorExtension.Translate("Luminosity Mask"),
                        Command = new DelegateCommand<object>(Luminosity),
                        ImageWidth = 15,
                        ImageHeight = 15,
                        Image = new BitmapImage(new Uri("pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png",
                    UriKind.Absolute)),
                    });
            }
        }

        #endregion Methods
    }
}
