/*
 * Shows a combo box of four mask modes (brush, radial, gradient, luminosity) and keeps it in step
 * with navigation in both directions. When the user picks an item, its translated name is mapped
 * to a NavigationToViewEnum and passed to MaskModesManager.Instance.NavigateToMode. Setting
 * CurrentMode instead selects the matching item by index, with a static flag set around the
 * assignment so that this selection does not navigate again. The item list and the flag are
 * static, so every instance of the control shares them.
 */
#region

using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.UI.DataModels;
using Common.Localizer.Helpers;

#endregion

namespace Common.UI.Controls;

/// <summary>
/// Interaction logic for MaskModes.xaml
/// </summary>
public partial class MaskModes
{
    #region Private consts

    /// <summary>
    /// Each mode has a normal icon and an "On" icon, given as pack URIs into the Common.Styles
    /// assembly's resources.
    /// </summary>
    private const string brushIconPath = "pack://application:,,,/Common.Styles;component/Resources/brush@2x.png";
    private const string brushIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/brush_on@2x.png";

    private const string gradientIconPath = "pack://application:,,,/Common.Styles;component/Resources/gradient@2x.png";
    private const string gradientIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/gradient_on@2x.png";
    private const string radialIconPath = "pack://application:,,,/Common.Styles;component/Resources/radial@2x.png";
    private const string radialIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/radial_on@2x.png";

    private const string luminosityIconPath = "pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png";
    private const string luminosityIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png";

    #endregion

    #region Private static fields

    /// <summary>
    /// Every constructor call rebuilds this list, so CurrentModePropertyChanged searches the list
    /// made by the most recently constructed instance. The order in which items are added sets
    /// their indexes.
    /// </summary>
    private static List<MaskModeComboboxItem> _newModeList;
    /// <summary>
    /// True only while CurrentModePropertyChanged is assigning SelectedIndex, which tells the
    /// selection handler not to navigate.
    /// </summary>
    private static bool _isChangedByCurrentModeProperty;

    /// <summary>
    /// These are translated once, when the type is first used, and later language changes do not
    /// update them. Each string is both the displayed item name and the key that both handlers
    /// match on.
    /// </summary>
    private static string brush = TranslatorExtension.Translate("Brush");
    private static string gradient = TranslatorExtension.Translate("Gradient Mask");
    private static string radial = TranslatorExtension.Translate("Radial Mask");
    private static string luminosity = TranslatorExtension.Translate("Luminosity Mask");

    #endregion

    #region Public dependency properties

    /// <summary>
    /// Nullable with a default of null. Each change of value runs CurrentModePropertyChanged, and
    /// setting the same value again does not.
    /// </summary>
    public static DependencyProperty CurrentModeProperty =
        DependencyProperty.Register(
            nameof(CurrentMode),
            typeof(NavigationToViewEnum?),
            typeof(MaskModes),
            new PropertyMetadata(null, CurrentModePropertyChanged));

    /// <summary>
    /// No metadata is given, so the value starts as null and no change callback runs.
    /// </summary>
    public static readonly DependencyProperty ComboboxBackgroundProperty =
        DependencyProperty.Register(nameof(ComboboxBackground), typeof(SolidColorBrush), typeof(MaskModes), null);

    #endregion

    #region Public properties

    public NavigationToViewEnum? CurrentMode
    {
        get => (NavigationToViewEnum?)GetValue(CurrentModeProperty);
        set => SetValue(CurrentModeProperty, value);
    }

    public SolidColorBrush ComboboxBackground
    {
        get => (SolidColorBrush)GetValue(ComboboxBackgroundProperty);
        set => SetValue(ComboboxBackgroundProperty, value);
    }

    #endregion

    #region Constructor

    /// <summary>
    /// Init must come after InitializeComponent because it uses ModeComboBox, which
    /// InitializeComponent creates.
    /// </summary>
    public MaskModes()
    {
        InitializeComponent();
        Init();
    }

    #endregion

    #region Private methods

    private void Init()
    {
        // The resulting indexes are Brush 0, Radial 1, Gradient 2 and Luminosity 3, which is also
        // the order the combo box shows.
        _newModeList = new()
        {
            new()
            {
                ModeName = brush,
                ModeIconPath = brushIconPath,
                ModeIconPathOn = brushIconPathOn,
            },
        };

        _newModeList.Add(new()
        {
            ModeName = radial,
            ModeIconPath = radialIconPath,
            ModeIconPathOn = radialIconPathOn,
        });

        _newModeList.Add(new()
        {
            ModeName = gradient,
            ModeIconPath = gradientIconPath,
            ModeIconPathOn = gradientIconPathOn,
        });

        _newModeList.Add(new()
        {
            ModeName = luminosity,
            ModeIconPath = luminosityIconPath,
            ModeIconPathOn = luminosityIconPath,
        });
            
        ModeComboBox.ItemsSource = _newModeList;
        // The handler is attached after ItemsSource is set, so setting the items source cannot
        // reach it.
        ModeComboBox.SelectionChanged += OnModeComboBoxSelectionChanged;
    }

    private void OnModeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Navigation happens only while the flag is clear. It is cleared after every selection
        // change, whether or not the manager was called.
        if (!_isChangedByCurrentModeProperty)
        {
            // The item is matched by its display name, not by its index. A name that matches none
            // of the four strings leads to no navigation.
            var selectedMode = (sender as ComboBox)!.SelectedItem as MaskModeComboboxItem;
            if (selectedMode!.ModeName == brush)
            {
                MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.Brush);
            }
            else if (selectedMode.ModeName == gradient)
            {
                MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMask);
            }
            else if (selectedMode.ModeName == radial)
            {
                MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMask);
            }
            else if (selectedMode.ModeName == luminosity)
            {
                MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.LuminosityMask);
            }
        }

        _isChangedByCurrentModeProperty = false;
    }

    /// <summary>
    /// Example: when CurrentMode is set to RadialMask, FindIndex finds the translated "Radial Mask"
    /// item at index 1, and SelectedIndex becomes 1. The selection handler then sees the flag set
    /// and does not call NavigateToMode.
    /// </summary>
    private static void CurrentModePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (d as MaskModes)!.ModeComboBox;

        // A null value fails this pattern, so clearing CurrentMode leaves the selection as it is.
        // Enum values other than the four cases below also change nothing.
        if (e.NewValue is NavigationToViewEnum currentMode)
        {
            switch (currentMode)
            {
                case NavigationToViewEnum.Brush:
                    _isChangedByCurrentModeProperty = true;
                    control.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == brush);
                    // Cleared after SelectedIndex, so any selection change raised by that assignment
                    // does not navigate, and a later user change can.
                    _isChangedByCurrentModeProperty = false;
                    break;

                case NavigationToViewEnum.GradientMask:
                    _isChangedByCurrentModeProperty = true;
                    control.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == gradient);
                    _isChangedByCurrentModeProperty = false;
                    break;

                case NavigationToViewEnum.RadialMask:
                    _isChangedByCurrentModeProperty = true;
                    control.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == radial);
                    _isChangedByCurrentModeProperty = false;
                    break;

                case NavigationToViewEnum.LuminosityMask:
                    _isChangedByCurrentModeProperty = true;
                    control.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == luminosity);
                    _isChangedByCurrentModeProperty = false;
                    break;
            }
        }
    }

    #endregion
}
