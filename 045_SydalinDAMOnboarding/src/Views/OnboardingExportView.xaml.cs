using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingExportView.xaml
    /// </summary>
    public partial class OnboardingExportView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; the owning view model sets DataContext afterwards.
        /// </summary>
        public OnboardingExportView()
        {
            InitializeComponent();
        }
    }
}
