/*
 * Drives a brush toggle button and its popup of mask types for the one layout named by IdLayout.
 * Checking the button reselects this layout's mask mode when a mask mode is already current;
 * otherwise it opens the popup so the user can pick brush, radial, gradient or luminosity.
 * Property callbacks chain: a change of IsBrushButtonChecked runs CheckMode, which sets
 * IsPopupOpen, whose callback runs CheckButtonState. That may uncheck the button again.
 * SelectedLayout changes and NavigationToModuleEvent keep IsModeSelected and the checked state in
 * line with the selected layout and the current module.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Prism.Commands;
using Prism.Events;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;

namespace Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for AuroraBrushPopupMenu.xaml
    /// </summary>
    public partial class AuroraBrushPopupMenu
    {
        /// <summary>
        /// Read from the shared EventContainer before InitializeComponent, so Init can subscribe as
        /// soon as the XAML is built.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Layout last passed to CheckSelected. ChangeSelect reads it so it does not reselect a
        /// layout that is already this control's.
        /// </summary>
        private ILayout _selectedLayout;

        public AuroraBrushPopupMenu()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            InitializeComponent();
            Init();
            // Gives contextMenu the control's name scope, so names declared in the control's XAML
            // also resolve from inside it.
            NameScope.SetNameScope(contextMenu, NameScope.GetNameScope(this));
        }
        /// <summary>
        /// Each change runs CheckSelected, which matches IsModeSelected and the button's checked
        /// state to IdLayout.
        /// </summary>
        public static readonly DependencyProperty SelectedLayoutProperty =
            DependencyProperty.Register("SelectedLayout", typeof(ILayout), typeof(AuroraBrushPopupMenu),
                new PropertyMetadata(OnSelectedLayoutChanged));

        public static readonly DependencyProperty ChangeSelectCommandProperty =
            DependencyProperty.Register("ChangeSelectCommand", typeof(DelegateCommand<object>), typeof(AuroraBrushPopupMenu));

        public static readonly DependencyProperty IsBrushButtonEnableProperty =
            DependencyProperty.Register("IsBrushButtonEnable", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(true));

        public static readonly DependencyProperty IsButtonVisibleProperty =
            DependencyProperty.Register("IsButtonVisible", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(true));

        /// <summary>
        /// Layout this control stands for, compared with ILayout.ID; it defaults to 0.
        /// </summary>
        public static readonly DependencyProperty IdLayoutProperty =
            DependencyProperty.Register("IdLayout", typeof(uint), typeof(AuroraBrushPopupMenu), new PropertyMetadata(0u));

        public DelegateCommand<object> ChangeSelectCommand
        {
            get => (DelegateCommand<object>)GetValue(ChangeSelectCommandProperty);
            set => SetValue(ChangeSelectCommandProperty, value);
        }

        public bool IsModeSelected
        {
            get => (bool)GetValue(IsModeSelectedProperty);
            set => SetValue(IsModeSelectedProperty, value);
        }

        public ILayout SelectedLayout
        {
            get => (ILayout)GetValue(SelectedLayoutProperty);
            set => SetValue(SelectedLayoutProperty, value);
        }

        public uint IdLayout
        {
            get => (uint)GetValue(IdLayoutProperty);
            set => SetValue(IdLayoutProperty, value);
        }

        public bool IsButtonVisible
        {
            get => (bool)GetValue(IsButtonVisibleProperty);
            set => SetValue(IsButtonVisibleProperty, value);
        }

        public bool IsBrushButtonEnable
        {
            get => (bool)GetValue(IsBrushButtonEnableProperty);
            set => SetValue(IsBrushButtonEnableProperty, value);
        }

        public bool IsPopupOpen
        {
            get => (bool)GetValue(IsPopupOpenProperty);
            set => SetValue(IsPopupOpenProperty, value);
        }

        public bool IsBrushButtonChecked
        {
            get => (bool)GetValue(IsBrushButtonCheckedProperty);
            set => SetValue(IsBrushButtonCheckedProperty, value);
        }

        public ObservableCollection<ICommonMenuItem> PopupMenuList
        {
            get => (ObservableCollection<ICommonMenuItem>)GetValue(PopupMenuListProperty);
            set => SetValue(PopupMenuListProperty, value);
        }

        public static readonly DependencyProperty IsModeSelectedProperty =
            DependencyProperty.Register("IsModeSelected", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(false));

        /// <summary>
        /// The default collection is one instance shared by every control until InitPopupMenuList
        /// gives each control its own list on Loaded.
        /// </summary>
        public static readonly DependencyProperty PopupMenuListProperty =
            DependencyProperty.Register("PopupMenuList", typeof(ObservableCollection<ICommonMenuItem>), typeof(AuroraBrushPopupMenu), new PropertyMetadata(new ObservableCollection<ICommonMenuItem>()));

        public static readonly DependencyProperty IsPopupOpenProperty =
            DependencyProperty.Register("IsPopupOpen", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(false, OnIsPopupOpenChanged));

        /// <summary>
        /// Each change runs CheckMode, so writing this value can open the popup, reselect a mask
        /// mode or navigate away.
        /// </summary>
        private static readonly DependencyProperty IsBrushButtonCheckedProperty =
            DependencyProperty.Register("IsBrushButtonChecked", typeof(bool), typeof(AuroraBrushPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged));
        
        private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu ab))
            {
                return;
            }
            ab.CheckMode();
        }

        /// <summary>
        /// Example: the button is checked while no mask mode is current, so ShowPopup opens the
        /// menu. When the popup is dismissed, CheckButtonState unchecks the button. That re-enters
        /// here, and HidePopup finds IsPopupOpen already false.
        /// </summary>
        private void CheckMode()
        {
            if (!IsBrushButtonChecked)
            {
                HidePopup();
                // This navigates to BlankMode only when this layout owned the active mask mode.
                // CheckSelected and OnNavigationToModuleEvent clear IsModeSelected before
                // unchecking, so switching to another layout or module does not land here.
                if (IsModeSelected && IsMaskModeActive())
                {
                    NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.BlankMode);
                }
            }
            else
            {
                // A mask mode is already current, so selecting this layout is enough and the popup
                // stays closed.
                if (IsMaskModeActive())
                {
                    ChangeSelect(DataContext);
                }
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
        /// Writes only on a real change; CheckedButton and UncheckedButton follow the same pattern.
        /// </summary>
        private void SetModeSelected(bool isModeSelected)
        {
            if (IsModeSelected != isModeSelected)
            {
                SetValue(IsModeSelectedProperty, isModeSelected);
            }
        }

        private void CheckedButton()
        {
            if (!IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, true);
            }
        }

        private void UncheckedButton()
        {
            if (IsBrushButtonChecked)
            {
                SetValue(IsBrushButtonCheckedProperty, false);
            }
        }

        private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if (!(sender is AuroraBrushPopupMenu ab))
            {
                return;
            }

            ab.CheckButtonState();
        }

        /// <summary>
        /// The button stays checked while the popup is open, and also after it closes if a mask
        /// mode is by then the current module.
        /// </summary>
        private void CheckButtonState()
        {
            if (IsPopupOpen)
                return;
            
            if (!IsMaskModeActive())
            {
                UncheckedButton();
            }
        }

        private static void OnSelectedLayoutChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            if(!(sender is AuroraBrushPopupMenu ab))
            {
                return;
            }

            ab.CheckSelected(ab.SelectedLayout);
        }

        /// <summary>
        /// Example: with IdLayout 3, a layout with ID 5 or a null layout clears the selection and
        /// unchecks the button. A layout with ID 3 checks the button only while a mask mode is
        /// current.
        /// </summary>
        private void CheckSelected(ILayout layout)
        {
            _selectedLayout = layout;
            if (layout == null || layout.ID != IdLayout)
            {
                SetModeSelected(false);
                UncheckedButton();
                return;
            }
            // A matching layout with no mask mode active leaves both flags unchanged.
            if (layout.ID == IdLayout && IsMaskModeActive())
            {
                SetModeSelected(true);
                CheckedButton();
            }
        }

        /// <summary>
        /// Entering a mask mode marks this control selected only if its button is already checked.
        /// Any other module clears the selection first and then unchecks, so CheckMode hides the
        /// popup without navigating.
        /// </summary>
        private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
        {
            switch (mode)
            {
                case NavigationToViewEnum.TopBorderMaskMode:
                case NavigationToViewEnum.BottomBorderMaskMode:
                case NavigationToViewEnum.RadialMode:
                    if (IsBrushButtonChecked)
                        SetModeSelected(true);
                    break;
                default:
                    SetModeSelected(false);
                    UncheckedButton();
                    break;
            }
        }

        /// <summary>
        /// Each menu action first runs ChangeSelectCommand with the item's parameter and then
        /// switches module. Brush maps to TopBorderMaskMode, Gradient to BottomBorderMaskMode and
        /// Radial to RadialMode.
        /// </summary>
        private void Brush(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.TopBorderMaskMode);
        }

        private void Gradient(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.BottomBorderMaskMode);
        }

        private void Radial(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMode);
        }

        /// <summary>
        /// Luminosity does not navigate here; it hands IdLayout to
        /// MaskModesManager.SetLuminosityMask.
        /// </summary>
        private void Luminosity(object obj)
        {
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.SetLuminosityMask(IdLayout);
        }

        /// <summary>
        /// It returns early when this control's layout is already selected, so a repeated check
        /// neither re-runs the command nor re-navigates.
        /// </summary>
        private void ChangeSelect(object obj)
        {
            if (_selectedLayout!=null&&_selectedLayout.ID==IdLayout)
                return;
            
            ChangeSelectCommand?.Execute(obj);
            MaskModesManager.Instance.NavigateToActualMode();
        }

        private void Init()
        {
            // With keepSubscriberReferenceAlive false, Prism holds only a weak reference to the
            // handler, so this subscription does not keep the control alive. The handler runs on
            // the UI thread.
            _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
        }

        /// <summary>
        /// OnNavigationToModuleEvent treats the same three modes as mask modes, so both switches
        /// must list the same set.
        /// </summary>
        private bool IsMaskModeActive()
        {
            NavigationToViewEnum currentViewMode = NavigationManager.Instance.GetCurrentModule();

            switch (currentViewMode)
            {
                case NavigationToViewEnum.TopBorderMaskMode:
                case NavigationToViewEnum.BottomBorderMaskMode:
                case NavigationToViewEnum.RadialMode:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loaded can fire again each time the control re-enters the visual tree, and each time the
        /// list is rebuilt with fresh items and commands.
        /// </summary>
        private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
        {
            InitPopupMenuList();
        }

        private void InitPopupMenuList()
        {
            PopupMenuList = new ObservableCollection<ICommonMenuItem>();
            // Menu order is Brush, Radial Mask, Gradient Mask, a separator, then Luminosity Mask.
            // Names go through TranslatorExtension.
            PopupMenuList.Add(new MenuSelectableItem
                              {
                                  Name = TranslatorExtension.Translate("Brush"),
                                  Command = new DelegateCommand<object>(Brush),
                                  ImageWidth = 15,
                                  ImageHeight = 13,
                                  Image = new BitmapImage(new System.Uri(@"pack://application:,,,/Common.UI;component/Resources/brush@2x.png", System.UriKind.Absolute))
                              });
            PopupMenuList.Add(new MenuSelectableItem
                              {
                                  Name  = TranslatorExtension.Translate("Radial Mask"),
                                  Command      = new DelegateCommand<object>(Radial),
                                  ImageWidth = 15,
                                  ImageHeight = 15,
                                  Image = new BitmapImage(new System.Uri(@"pack://application:,,,/Common.UI;component/Resources/radial@2x.png", System.UriKind.Absolute))
                              });
            PopupMenuList.Add(new MenuSelectableItem
                              {
                                  Name = TranslatorExtension.Translate("Gradient Mask"),
                                  Command = new DelegateCommand<object>(Gradient),
                                  ImageWidth = 15,
                                  ImageHeight = 13,
                                  Image = new BitmapImage(new System.Uri(@"pack://application:,,,/Common.UI;component/Resources/gradient@2x.png", System.UriKind.Absolute))
                              });
            PopupMenuList.Add(new MenuSeparator());
            // This icon is loaded from the Common.Styles assembly, not Common.UI.
            PopupMenuList.Add(new MenuSelectableItem
                              {
                                  Name = TranslatorExtension.Translate("Luminosity Mask"),
                                  Command = new DelegateCommand<object>(Luminosity),
                                  ImageWidth = 15,
                                  ImageHeight = 15,
                                  Image = new BitmapImage(new System.Uri(@"pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png", System.UriKind.Absolute))
                              });
        }
    }
}
