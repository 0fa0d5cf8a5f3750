/*
 * Code-behind that builds the view's components and sets the injected view model as its data
 * context.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace Sydalin.Onboarding.Views
{
    public partial class OnboardingMainView : UserControl
    {
        public OnboardingMainView(INotifyPropertyChanged onboardingMainViewModel)
        {
            InitializeComponent();
            DataContext = onboardingMainViewModel;
        }
    }
}
