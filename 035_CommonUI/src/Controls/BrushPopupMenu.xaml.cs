/*
 * Shows a toggle button with a popup menu that puts one layout into brush, radial, gradient or
 * luminosity mask editing, and keeps the button's checked state in step with the app's navigation.
 * Three inputs drive the control: the user toggling IsBrushButtonChecked, the bound SelectedLayout
 * changing, and NavigationToModuleEvent messages from the event aggregator. Checking the button
 * either opens the popup or, when a mask module is already current, reselects this layout.
 * Choosing a menu item runs ChangeSelectCommand with the DataContext and then asks
 * MaskModesManager to switch mode. Changes made in response to navigation set a flag, so CheckMode
 * then only closes the popup and does not navigate again.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Common.Core.Interfaces;
using Prism.Events;

namespace Common.UI.Controls;

/// <summary>
///     Interaction logic for BrushPopupMenu.xaml
/// </summary>
public partial class BrushPopupMenu
{
    #region Fields

    /// <summary>
    /// Every change of SelectedLayout goes to CheckSelected, which decides whether this control's
    /// layout is the one in mask mode.
    /// </summary>
    public static readonly DependencyProperty SelectedLayoutProperty = DependencyProperty.Register(nameof(SelectedLayout),
        typeof(ILayout),
        typeof(BrushPopupMenu), new PropertyMetadata(OnSelectedLayoutChanged));

    /// <summary>
    /// Runs with the DataContext before a mode switch so the owner can select this layout first;
    /// when it is unbound, the menu actions still switch mode.
    /// </summary>
    public static readonly DependencyProperty ChangeSelectCommandProperty =
        DependencyProperty.Register(nameof(ChangeSelectCommand), typeof(DelegateCommand<object>), typeof(BrushPopupMenu));
    public static readonly DependencyProperty IsBrushButtonEnableProperty =
        DependencyProperty.Register(nameof(IsBrushButtonEnable), typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(true));
    public static readonly DependencyProperty IsButtonVisibleProperty =
        DependencyProperty.Register(nameof(IsButtonVisible), typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(true));
    /// <summary>
    /// ID of the layout this control stands for; it is compared with SelectedLayout.ID and passed
    /// to SetLuminosityMask.
    /// </summary>
    public static readonly DependencyProperty IdLayoutProperty =
        DependencyProperty.Register(nameof(IdLayout), typeof(uint), typeof(BrushPopupMenu), new PropertyMetadata((uint)0));
    /// <summary>
    /// Within this class it is written only through SetModeSelected, from SetSelectionByNaviagtion;
    /// CheckMode reads it to decide whether unchecking leaves the mask view.
    /// </summary>
    public static readonly DependencyProperty IsModeSelectedProperty =
        DependencyProperty.Register(nameof(IsModeSelected), typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(false));
    /// <summary>
    /// A metadata default of a reference type is one instance shared by every BrushPopupMenu;
    /// InitPopupMenuList replaces it with a collection owned by this control.
    /// </summary>
    public static readonly DependencyProperty PopupMenuListProperty =
        DependencyProperty.Register(nameof(PopupMenuList), typeof(ObservableCollection<ICommonMenuItem>), typeof(BrushPopupMenu), new PropertyMetadata(new ObservableCollection<ICommonMenuItem>()));
    /// <summary>
    /// Every change of the open state runs CheckButtonState, whether the user or HidePopup caused
    /// it, so closing the popup can uncheck the button.
    /// </summary>
    public static readonly DependencyProperty IsPopupOpenProperty =
        DependencyProperty.Register(nameof(IsPopupOpen), typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(false, OnIsPopupOpenChanged));
    /// <summary>
    /// Registered as a private field but exposed through a public CLR property; each real change
    /// runs CheckMode.
    /// </summary>
    private static readonly DependencyProperty IsBrushButtonCheckedProperty = DependencyProperty.Register(nameof(IsBrushButtonChecked),
        typeof(bool), typeof(BrushPopupMenu), new PropertyMetadata(OnIsBrushButtonCheckedChanged)); 
    
    #endregion

    #region Architecture

    public BrushPopupMenu()
    {
        // Must be assigned before Init, which subscribes through it.
        _eventAggregator = EventContainer.EventInstance.EventAggregator;

        InitializeComponent();
        Init();
        // A ContextMenu is not part of the control's visual tree, so it is given this control's
        // name scope; this lets names and ElementName bindings inside it resolve against the
        // control.
        NameScope.SetNameScope(contextMenu, NameScope.GetNameScope(this));
    }

    #endregion

    #region Properties
    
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
    
    public bool IsBrushButtonChecked {
        get => (bool)GetValue(IsBrushButtonCheckedProperty);
        set => SetValue(IsBrushButtonCheckedProperty, value);
    }

    public ObservableCollection<ICommonMenuItem> PopupMenuList
    {
        get => (ObservableCollection<ICommonMenuItem>)GetValue(PopupMenuListProperty);
        set => SetValue(PopupMenuListProperty, value);
    }

    #endregion

    #region Dependency Properties Callback Handlers

    private static void OnIsBrushButtonCheckedChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        if (sender is BrushPopupMenu control is false)
            return;

        control.CheckMode();
    }
    
    /// <summary>
    /// Handles a checked-state change in one of three ways. A change made by
    /// SetSelectionByNaviagtion only closes the popup and consumes the flag. Unchecking closes the
    /// popup and, if this layout held a mask mode that is still current, starts navigation back to
    /// the Layout view. Checking reselects this layout directly when a mask module is current, and
    /// otherwise opens the popup so a mode can be picked.
    /// </summary>
    private void CheckMode()
    {
        if (_changeBrushButtonCheckedByNavigation)
        {
            _changeBrushButtonCheckedByNavigation = false;
            HidePopup();

            return;
        }

        if (IsBrushButtonChecked is false)
        {
            HidePopup();
            // The guard on IsModeSelected means unchecking a button that never held the mode does
            // not leave another layout's mask view.
            if (IsModeSelected && IsMaskModeActive())
                NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Layout);
        }
        else
        {
            // With a mask module already open, checking switches the mask to this layout instead
            // of offering the menu; ChangeSelect returns early if this layout is already selected.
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

    private void SetModeSelected(bool isModeSelected)
    {
        if (IsModeSelected != isModeSelected)
            SetValue(IsModeSelectedProperty, isModeSelected);
    }

    /// <summary>
    /// This helper and UncheckedButton write only when the value differs, and each write runs
    /// CheckMode through the change callback.
    /// </summary>
    private void CheckedButton()
    {
        if (IsBrushButtonChecked is false)
            SetValue(IsBrushButtonCheckedProperty, true);
    }

    private void UncheckedButton()
    {
        if (IsBrushButtonChecked)
            SetValue(IsBrushButtonCheckedProperty, false);
    }

    private static void OnIsPopupOpenChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        if (sender is BrushPopupMenu menu is false)
            return;

        menu.CheckButtonState();
    }

    /// <summary>
    /// Dismissing the popup without entering a mask mode unchecks the button. While a mask module
    /// is current, the button stays checked.
    /// </summary>
    private void CheckButtonState()
    {
        if (IsPopupOpen is false && IsMaskModeActive() is false)
            UncheckedButton();
    }

    #endregion

    #region Dependency Properties Changed Events

    private static void OnSelectedLayoutChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
    {
        if (sender is BrushPopupMenu menu is false)
            return;

        menu.CheckSelected(menu.SelectedLayout);
    }

    #endregion

    #region Other

    /// <summary>
    /// Sets the flag before touching IsBrushButtonChecked so CheckMode treats the change as
    /// navigation-driven. The flag is cleared afterwards, also when the checked state does not
    /// actually change.
    /// </summary>
    private void SetSelectionByNaviagtion(bool state)
    {
        _changeBrushButtonCheckedByNavigation = true;
        SetModeSelected(state);
        // Selecting also closes the popup because the mode is already chosen. When deselecting,
        // CheckMode consumes the flag and closes the popup if the button was checked.
        if (state == true)
        {
            CheckedButton();
            HidePopup();
        }
        else
            UncheckedButton();
        _changeBrushButtonCheckedByNavigation = false;
    }

    /// <summary>
    /// Caches the layout for ChangeSelect. Example with IdLayout 3: a null layout or one with ID 5
    /// deselects. A layout with ID 3 selects only while a mask module is current; otherwise the
    /// state is left as it was.
    /// </summary>
    private void CheckSelected(ILayout layout)
    {
        _selectedLayout = layout;
        if (layout is null || layout.ID != IdLayout)
            SetSelectionByNaviagtion(false);
        else if (layout.ID == IdLayout && IsMaskModeActive())
            SetSelectionByNaviagtion(true);
    }

    /// <summary>
    /// Only Brush, Gradient and Radial navigation can select this layout, and a mask navigation for
    /// another layout changes nothing. Segmentation and Object count as mask modes in
    /// IsMaskModeActive, but here they fall to the default branch and deselect.
    /// </summary>
    private void OnNavigationToModuleEvent(NavigationToViewEnum mode)
    {
        switch (mode)
        {
            case NavigationToViewEnum.BrushMask:
            case NavigationToViewEnum.GradientMask:
            case NavigationToViewEnum.RadialMask:
                if (SelectedLayout != null && SelectedLayout.ID == this.IdLayout)
                    SetSelectionByNaviagtion(true);
                break;
            default:
                SetSelectionByNaviagtion(false);
                break;
        }
    }

    /// <summary>
    /// The obj argument is ignored. First the owner is asked to select this layout through
    /// DataContext, then the mode switch follows; Gradient and Radial keep the same order.
    /// </summary>
    private void Brush(object obj)
    {
        ChangeSelectCommand?.Execute(DataContext);
        MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.BrushMask);
    }

    private void Gradient(object obj)
    {
        ChangeSelectCommand?.Execute(DataContext);
        MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
    }

    private void Radial(object obj)
    {
        ChangeSelectCommand?.Execute(DataContext);
        MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask);
    }

    /// <summary>
    /// Unlike the other items, this one starts no navigation and asks MaskModesManager to apply a
    /// luminosity mask to IdLayout.
    /// </summary>
    private void Luminosity(object obj)
    {
        ChangeSelectCommand?.Execute(DataContext);
        MaskModesManager.Instance.SetLuminosityMask(IdLayout);
    }

    /// <summary>
    /// Skips both steps when the cached layout already is this control's, so checking the button
    /// again does not repeat the selection.
    /// </summary>
    private void ChangeSelect(object obj)
    {
        if (_selectedLayout != null && _selectedLayout.ID == IdLayout)
            return;
        
        ChangeSelectCommand?.Execute(DataContext);
        MaskModesManager.Instance.NavigateToActualMode();
    }

    #endregion

    #region INIT

    /// <summary>
    /// Subscribes on the UI thread with keepSubscriberReferenceAlive set to false, so the
    /// aggregator holds only a weak reference to this control.
    /// </summary>
    private void Init()
    {
        _eventAggregator.GetEvent<NavigationToModuleEvent>().Subscribe(OnNavigationToModuleEvent, ThreadOption.UIThread, false);
    }

    private bool IsMaskModeActive()
    {
        // Read from NavigationManager on every call rather than cached, so each check sees the
        // module that is current at that moment.
        NavigationToViewEnum navigationState = NavigationManager.Instance.GetCurrentModule();
        switch (navigationState)
        {
            case NavigationToViewEnum.BrushMask:
            case NavigationToViewEnum.GradientMask:
            case NavigationToViewEnum.RadialMask:
            case NavigationToViewEnum.Segmentation:
            case NavigationToViewEnum.Object:
                return true;
            default:
                return false;
        }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Runs on every Loaded event, so the list, with new commands and images, is rebuilt each time
    /// the control is loaded again.
    /// </summary>
    private void BrushPopupMenuLoaded(object sender, RoutedEventArgs e)
    {
        InitPopupMenuList();
    }

    #endregion

    #region Popup Menu Configuration

    private void InitPopupMenuList()
    {
        PopupMenuList = new ObservableCollection<ICommonMenuItem>();

        // Items appear as Brush, Radial Mask, Gradient Mask, a separator, then Luminosity Mask;
        // their names are translated when the list is built.
        PopupMenuList.Add(new MenuSelectableItem
        {
            Name = TranslatorExtension.Translate("Brush"),
            Command = new DelegateCommand<object>(Brush),
            ImageWidth = 15,
            ImageHeight = 13,
            Image = new BitmapImage(new Uri("pack://application:,,,/Common.UI;component/Resources/brush@2x.png", UriKind.Absolute))
        });

        PopupMenuList.Add(new MenuSelectableItem
        {
            Name = TranslatorExtension.Translate("Radial Mask"),
            Command = new DelegateCommand<object>(Radial),
            ImageWidth = 15,
            ImageHeight = 15,
            Image = new BitmapImage(new Uri("pack://application:,,,/Common.UI;component/Resources/radial@2x.png", UriKind.Absolute))
        });
        
        PopupMenuList.Add(new MenuSelectableItem
        {
            Name = TranslatorExtension.Translate("Gradient Mask"),
            Command = new DelegateCommand<object>(Gradient),
            ImageWidth = 15,
            ImageHeight = 13,
            Image = new BitmapImage(new Uri("pack://application:,,,/Common.UI;component/Resources/gradient@2x.png", UriKind.Absolute))
        });

        PopupMenuList.Add(new MenuSeparator());
        
        // This icon comes from the Common.Styles assembly; the other icons come from Common.UI.
        PopupMenuList.Add(new MenuSelectableItem
        {
            Name = TranslatorExtension.Translate("Luminosity Mask"),
            Command = new DelegateCommand<object>(Luminosity),
            ImageWidth = 15,
            ImageHeight = 15,
            Image = new BitmapImage(new Uri("pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png", UriKind.Absolute))
        });
    }

    #endregion

    #region Variables

    private readonly IEventAggregator _eventAggregator;
    /// <summary>
    /// Last layout passed to CheckSelected; ChangeSelect reads this cache instead of the dependency
    /// property.
    /// </summary>
    private ILayout _selectedLayout;
    /// <summary>
    /// True only while SetSelectionByNaviagtion runs, or until CheckMode consumes it.
    /// </summary>
    private bool _changeBrushButtonCheckedByNavigation = false;

    #endregion

}
