using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLetsGoView.xaml
    /// </summary>
    public partial class OnboardingLetsGoView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; the owning view model sets DataContext afterwards.
        /// </summary>
        public OnboardingLetsGoView()
        {
            InitializeComponent();
        }
    }
}
