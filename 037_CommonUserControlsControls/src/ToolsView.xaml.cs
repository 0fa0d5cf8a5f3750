/*
 * Code-behind that gives the view its own ToolsViewModel as DataContext and passes the
 * IsToolsBesidesCropEnabled property on to it.
 */
using System.Windows;
using System.Windows.Controls;
using Common.UserControls.Controls.ViewModels;

namespace Common.UserControls.Controls
{
    /// <summary>
    /// Логика взаимодействия для ToolsView.xaml
    /// </summary>
    public partial class ToolsView : UserControl
    {
        /// <summary>
        /// Defaults to true; each change goes to the view model's SetToolsBesidesCropEnabledValue.
        /// </summary>
        public static readonly DependencyProperty IsToolsBesidesCropEnabledProperty = DependencyProperty.Register(
                nameof(IsToolsBesidesCropEnabled),
                typeof(bool),
                typeof(ToolsView),
                new UIPropertyMetadata(true, OnToolsBesidesCropEnabledChanged)
        );

        public ToolsView()
        {
            InitializeComponent();
            ViewModel = new ToolsViewModel();
        }

        public bool IsToolsBesidesCropEnabled
        {
            get => (bool)GetValue(IsToolsBesidesCropEnabledProperty);
            set => SetValue(IsToolsBesidesCropEnabledProperty, value);
        }

        /// <summary>
        /// Wraps DataContext; returns null when DataContext holds anything other than a
        /// ToolsViewModel.
        /// </summary>
        public ToolsViewModel ViewModel
        {
            get => DataContext as ToolsViewModel;
            set => DataContext = value;
        }

        /// <summary>
        /// Called only when the value changes, so the view model is not told about the default
        /// true.
        /// </summary>
        private static void OnToolsBesidesCropEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = (bool) e.NewValue;

            if (!(d is ToolsView view))
                return;
            var value = (bool) (e.NewValue ?? false);
            view.ViewModel.SetToolsBesidesCropEnabledValue(value);
        }
    }
}
