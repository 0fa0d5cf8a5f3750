/*
 * Builds the set-orientation screen around a given GL image view. After loading its XAML, it sets
 * its DataContext to a new SetOrientationViewModel, using the render manager resolved from the
 * global Unity container.
 */
using Common.Core.Interfaces;
using Common.GLImageView.Views;
using Common.Infrastructure.ApplicationEnvironment;
using Common.SetOrientation.ViewModels;
using Common.UserControls.Controls;
using System.Windows;
using System.Windows.Controls;
using Unity;

namespace Common.SetOrientation.Views
{
    /// <summary>
    /// Логика взаимодействия для SetOrientationView.xaml
    /// </summary>
    public partial class SetOrientationView : UserControl
    {
        public SetOrientationView(Common.GLImageView.Views.GLImageView imageView)
        {
            InitializeComponent();
            LoadDataContext(imageView);
        }

        private void LoadDataContext(Common.GLImageView.Views.GLImageView imageView)
        {
            // A new view model is made per view, so each view gets its own SetOrientationModel.
            DataContext = new SetOrientationViewModel(IOContainer.Instance.Resolve<IRenderManager>(), imageView);
        }
    }
}
