using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLooksView.xaml
    /// </summary>
    public partial class OnboardingLooksView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; the owning view model sets DataContext afterwards.
        /// </summary>
        public OnboardingLooksView()
        {
            InitializeComponent();
        }
    }
}
