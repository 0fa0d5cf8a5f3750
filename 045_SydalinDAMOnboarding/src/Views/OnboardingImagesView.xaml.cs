using System.Windows.Controls;

namespace Sydalin.DAM.Onboarding.Views
{
    /// <summary>
    /// Interaction logic for OnboardingImagesView.xaml
    /// </summary>
    public partial class OnboardingImagesView : UserControl
    {
        /// <summary>
        /// InitializeComponent loads the XAML; the owning view model sets DataContext afterwards.
        /// </summary>
        public OnboardingImagesView()
        {
            InitializeComponent();
        }
    }
}
