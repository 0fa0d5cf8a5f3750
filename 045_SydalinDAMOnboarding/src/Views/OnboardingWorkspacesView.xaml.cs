/*
 * Code-behind for a user control whose constructor only loads its XAML layout via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingWorkspacesView.xaml
    /// </summary>
    public partial class OnboardingWorkspacesView : UserControl
    {
        public OnboardingWorkspacesView()
        {
            InitializeComponent();
        }
    }
}
