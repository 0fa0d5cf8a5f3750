using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingMainView.xaml
    /// </summary>
    public partial class OnboardingMainView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; nothing else is set up in code here.
        /// </summary>
        public OnboardingMainView()
        {
            InitializeComponent();
        }
    }
}
