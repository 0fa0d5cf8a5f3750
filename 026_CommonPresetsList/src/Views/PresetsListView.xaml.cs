/*
 * Hosts the presets list. It takes its view model from the application's Unity container right
 * after the XAML is loaded. It also exposes a MaxGroupPresetHeight dependency property that
 * defaults to zero.
 */
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using System;
using System.Windows;
using System.Windows.Controls;
using Common.PresetsList.ViewModels;
using Common.Infrastructure;
using Unity;

namespace Common.PresetsList.Views
{
    /// <summary>
    /// PresetsListView.xaml
    /// </summary>
    public partial class PresetsListView : UserControl
    {
        #region *** Dependency Property ***
        /// <summary>
        /// The default is converted to double because the metadata default must match the
        /// registered type; a boxed int would be rejected at registration.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty = DependencyProperty.Register("MaxGroupPresetHeight",
            typeof(double), typeof(PresetsListView), new PropertyMetadata(Convert.ToDouble(0)));

        public double MaxGroupPresetHeight
        {
            get
            {
                return (double)GetValue(MaxGroupPresetHeightProperty);
            }

            set
            {
                SetValue(MaxGroupPresetHeightProperty, value);
            }
        }
        #endregion

        #region *** Constructors ***
        public PresetsListView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so DataContext is set once the XAML elements exist.
            LoadDataContext();
        } 
        #endregion      

        #region *** Private ***
        private void LoadDataContext()
        {
            var dataContext = ApplicationEnvironment.IOContainer.Instance.Resolve<PresetsListViewModel>();
            DataContext = dataContext;
        }
        #endregion
    }
}
