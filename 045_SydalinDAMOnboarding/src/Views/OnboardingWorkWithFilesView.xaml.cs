/*
 * Code-behind for a user control that only loads its XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingWorkWithFilesView.xaml
    /// </summary>
    public partial class OnboardingWorkWithFilesView : UserControl
    {
        public OnboardingWorkWithFilesView()
        {
            InitializeComponent();
        }
    }
}
