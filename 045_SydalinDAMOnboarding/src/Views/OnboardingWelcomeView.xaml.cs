/*
 * Code-behind for a user control whose constructor does nothing beyond loading its XAML layout.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingWelcomeView.xaml
    /// </summary>
    public partial class OnboardingWelcomeView : UserControl
    {
        public OnboardingWelcomeView()
        {
            InitializeComponent();
        }
    }
}
