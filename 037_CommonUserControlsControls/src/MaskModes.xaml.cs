/*
 * Shows the mask modes the user may pick in a combo box and keeps that box and the current mode in
 * step in both directions. On construction Init builds the item list, always starting with Brush
 * and appending Radial, Gradient and Luminosity only where the matching permission is enabled. A
 * change to CurrentMode selects the matching item without navigating, guarded by a shared flag. A
 * selection made in the box asks MaskModesManager to navigate to that mode. Items are told apart
 * by their translated names in both directions.
 */
namespace Common.UserControls.Controls
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Localizer.Helpers;

    /// <summary>
    /// Interaction logic for MaskModes.xaml
    /// </summary>
    public partial class MaskModes : UserControl
    {
    /// <summary>
    /// Translated once when the type is first used. Each name is both the item's display name and
    /// the key that the callback and the selection handler compare against.
    /// </summary>
    private static readonly string brush = TranslatorExtension.Translate("Brush");
    private static readonly string gradient = TranslatorExtension.Translate("Gradient Mask");
    private static readonly string radial = TranslatorExtension.Translate("Radial Mask");
    private static readonly string luminosity = TranslatorExtension.Translate("Luminosity Mask");

    /// <summary>
    /// Nullable with a null default; each change runs CurrentModePropertyChanged to move the combo
    /// box selection.
    /// </summary>
    public static DependencyProperty CurrentModeProperty = DependencyProperty.Register(
        nameof(CurrentMode),
        typeof(NavigationToViewEnum?),
        typeof(MaskModes),
        new PropertyMetadata(
             null,
             CurrentModePropertyChanged
        ));

      /// <summary>
      /// Pack URIs to images in the Common.Styles assembly; every item carries an icon path and an
      /// "on" icon path.
      /// </summary>
      private const string brushIconPath = "pack://application:,,,/Common.Styles;component/Resources/brush@2x.png";
      private const string brushIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/brush_on@2x.png";
      private const string gradientIconPath = "pack://application:,,,/Common.Styles;component/Resources/gradient@2x.png";
      private const string gradientIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/gradient_on@2x.png";
      private const string radialIconPath = "pack://application:,,,/Common.Styles;component/Resources/radial@2x.png";
      private const string radialIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/radial_on@2x.png";
      /// <summary>
      /// Only registered and wrapped here; nothing in this code-behind reads it.
      /// </summary>
      public static readonly DependencyProperty ComboboxBackgroundProperty = DependencyProperty.Register(nameof(ComboboxBackground), typeof(SolidColorBrush), typeof(MaskModes), new PropertyMetadata(null));
      private const string luminosityIconPath = "pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png";
      private const string luminosityIconPathOn = "pack://application:,,,/Common.Styles;component/Resources/luminosity@2x.png";
      /// <summary>
      /// Static, so one list is shared by every MaskModes instance, and each constructor call
      /// replaces it with a fresh one.
      /// </summary>
      private static List<MaskModeComboboxItem> _newModeList;

      private static bool _isChangedByCurrentModeProperty;

        /// <summary>
        /// Maps the new mode to that item's position in the shared list. For a null value no case
        /// matches, so the selection is left as it was.
        /// </summary>
        private static void CurrentModePropertyChanged(
             DependencyObject d,
             DependencyPropertyChangedEventArgs e)
        {
            ComboBox comboBox = (d as MaskModes).ModeComboBox;

            // FindIndex gives -1 for a mode left out by permissions, and SelectedIndex -1 clears
            // the selection.
            // Set before the index changes, so the SelectionChanged raised by these assignments
            // does not navigate, and cleared after, so a later user change does.
            _isChangedByCurrentModeProperty = true;
            // Example: with only Gradient enabled the list is Brush, Gradient, so GradientMaskMode
            // selects index 1 and RadialMaskMode gives index -1.
            switch (e.NewValue)
            {
                case NavigationToViewEnum.BrushMode:
                    comboBox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == brush);
                    break;
                case NavigationToViewEnum.GradientMaskMode:
                    comboBox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == gradient);
                    break;
                case NavigationToViewEnum.RadialMaskMode:
                    comboBox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == radial);
                    break;
                case NavigationToViewEnum.MaskLuminosityMode:
                    comboBox.SelectedIndex = _newModeList.FindIndex(p => p.ModeName == luminosity);
                    break;
            }
            _isChangedByCurrentModeProperty = false;
        }

        public MaskModes()
        {
            // Must run before Init, which uses ModeComboBox created by the loaded markup.
            InitializeComponent();
            this.Init();
        }

        public NavigationToViewEnum? CurrentMode
        {
            get { return (NavigationToViewEnum?)GetValue(CurrentModeProperty); }
            set { SetValue(CurrentModeProperty, value); }
        }

        public SolidColorBrush ComboboxBackground
        {
            get { return (SolidColorBrush)GetValue(ComboboxBackgroundProperty); }
            set { SetValue(ComboboxBackgroundProperty, value); }
        }

        /// <summary>
        /// The order sets the indices. Brush is always at 0, and each enabled mode is appended
        /// after it in the order Radial, Gradient, Luminosity, so with all three enabled Gradient
        /// sits at 2.
        /// </summary>
        private void Init()
        {
            _newModeList = new List<MaskModeComboboxItem>()
            {
                new MaskModeComboboxItem
                {
                    ModeName = brush,
                    ModeIconPath = brushIconPath,
                    ModeIconPathOn = brushIconPathOn,
                }
            };
            if (ApplicationHelper.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.RadialMask))
            {
                _newModeList.Add(new MaskModeComboboxItem
                {
                    ModeName = radial,
                    ModeIconPath = radialIconPath,
                    ModeIconPathOn = radialIconPathOn,
                });
            }
            if (ApplicationHelper.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.GradientMask))
            {
                _newModeList.Add(new MaskModeComboboxItem
                {
                    ModeName = gradient,
                    ModeIconPath = gradientIconPath,
                    ModeIconPathOn = gradientIconPathOn,
                });
            }
            if (ApplicationHelper.IsEnabled(Common.Infrastructure.Enums.PermissionEnum.Luminosity))
            {
                _newModeList.Add(new MaskModeComboboxItem
                {
                    ModeName = luminosity,
                    ModeIconPath = luminosityIconPath,
                    ModeIconPathOn = luminosityIconPathOn,
                });
            }


            // The handler is attached only after ItemsSource is set, so a selection change raised
            // while filling the box does not navigate.
            this.ModeComboBox.ItemsSource = _newModeList;
            this.ModeComboBox.SelectionChanged += OnModeComboBoxSelectionChanged;
        }
    
        /// <summary>
        /// Navigates only when the flag is clear and an item is selected; the flag is always cleared
        /// afterwards.
        /// </summary>
        private void OnModeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_isChangedByCurrentModeProperty
                && (sender as ComboBox)?.SelectedItem is MaskModeComboboxItem modeItem)
            {
                // Reverses the callback's mapping, turning the translated name back into a
                // NavigationToViewEnum value; a name matching none of the four navigates nowhere.
                if (modeItem.ModeName == brush)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.BrushMode);
                }
                else if (modeItem.ModeName == gradient)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.GradientMaskMode);
                }
                else if (modeItem.ModeName == radial)
                {
                    MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.RadialMaskMode);
                }
                else if (modeItem.ModeName == luminosity)
                {
                  MaskModesManager.Instance.NavigateToMode(NavigationToViewEnum.MaskLuminosityMode);
                }
            }
            _isChangedByCurrentModeProperty = false;
        }
    }
}
