/*
 * Code-behind that makes a new ToolsViewModel its DataContext and passes the
 * IsToolsBesidesCropEnabled dependency property to that view model. This lets a host switch tools
 * other than crop on or off through a bindable property.
 */
#region

using System.Windows;
using System.Windows.Controls;
using Common.UI.Controls.ViewModels;

#endregion

namespace Common.UI.Controls;

/// <summary>
/// Interaction logic for ToolsView.xaml
/// </summary>
public partial class ToolsView
{
    #region Dependency properties

    /// <summary>
    /// The default is true. The callback runs only when the value changes, so the view model is
    /// never told the default and only receives values that differ from the previous one.
    /// </summary>
    public static readonly DependencyProperty IsToolsBesidesCropEnabledProperty =
        DependencyProperty.Register(nameof(IsToolsBesidesCropEnabled), typeof(bool), typeof(ToolsView), 
            new UIPropertyMetadata(true, OnToolsBesidesCropEnabledChanged));

    #endregion

    #region Public properties

    public bool IsToolsBesidesCropEnabled
    {
        get => (bool)GetValue(IsToolsBesidesCropEnabledProperty);
        set => SetValue(IsToolsBesidesCropEnabledProperty, value);
    }

    /// <summary>
    /// This reads straight from DataContext, so if the DataContext is later replaced by something
    /// that is not a ToolsViewModel, the getter returns null.
    /// </summary>
    public ToolsViewModel ViewModel
    {
        get => DataContext as ToolsViewModel;
        set => DataContext = value;
    }

    #endregion

    #region Constructor

    public ToolsView()
    {
        InitializeComponent();

        ViewModel = new ToolsViewModel();
    }

    #endregion

    #region Private methods

    private static void OnToolsBesidesCropEnabledChanged(DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        var newValue = (bool)e.NewValue;

        if (d is not ToolsView toolsView)
        {
            return;
        }

        // The value is passed to the view model that is current at the time of the change, read
        // through the ViewModel property.
        var value = (bool)(e.NewValue ?? false);

        toolsView.ViewModel.SetToolsBesidesCropEnabledValue(value);
    }

    #endregion
}
