/*
 * Code-behind that builds the control from its XAML, then binds it to a view model taken from the
 * shared container.
 */
using System.Windows.Controls;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Sydalin4.EducationCenter.ViewModels;
using Unity;

namespace Sydalin4.EducationCenter.Views
{
    public partial class TutorialControl : UserControl
    {
        public TutorialControl()
        {
            InitializeComponent();
            Init();
        }

        private void Init()
        {
            // Bindings declared in the XAML read from whatever object this call returns.
            DataContext = ApplicationEnvironment.IOContainer.Instance.Resolve<TutorialViewModel>();
        }
    }
}
