/*
 * Code-behind that only loads the XAML layout; the library view model supplies its bound text.
 */
using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingLibraryView.xaml
    /// </summary>
    public partial class OnboardingLibraryView : UserControl
    {
        public OnboardingLibraryView()
        {
            InitializeComponent();
        }
    }
}
