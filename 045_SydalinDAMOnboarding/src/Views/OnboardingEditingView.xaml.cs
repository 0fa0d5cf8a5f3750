/*
 * Code-behind that only loads the XAML layout; its data comes from the editing view model set as
 * its context.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingEditingView.xaml
    /// </summary>
    public partial class OnboardingEditingView : UserControl
    {
        public OnboardingEditingView()
        {
            InitializeComponent();
        }
    }
}
