/*
 * Sydalin variant of the presets list view. It loads its XAML, sets the DataContext from the Unity
 * container, and declares its own MaxGroupPresetHeight dependency property under this type, with a
 * default of zero.
 */
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using System;
using System.Windows;
using System.Windows.Controls;
using Common.PresetsList.ViewModels;
using Common.Infrastructure;
using Unity;

namespace Common.PresetsList.Views.Sydalin
{
    /// <summary>
    /// SydalinPresetsListView.xaml
    /// </summary>
    public partial class SydalinPresetsListView : UserControl
    {
        #region *** Dependency Property ***
        /// <summary>
        /// Registered with this class as owner, separate from the property of the same name on
        /// PresetsListView; the double conversion keeps the default's type equal to the property's.
        /// </summary>
        public static readonly DependencyProperty MaxGroupPresetHeightProperty = DependencyProperty.Register("MaxGroupPresetHeight",
            typeof(double), typeof(SydalinPresetsListView), new PropertyMetadata(Convert.ToDouble(0)));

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
        public SydalinPresetsListView()
        {
            InitializeComponent();
            // Called after InitializeComponent, so the view model is attached once the elements
            // exist.
            LoadDataContext();
        } 
        #endregion      

        #region *** Private ***
        private void LoadDataContext()
        {
            // Resolves the same view model type as the non-Sydalin list view.
            var viewModel = ApplicationEnvironment.IOContainer.Instance.Resolve<PresetsListViewModel>();
            DataContext = viewModel;
        }
        #endregion
    }
}
