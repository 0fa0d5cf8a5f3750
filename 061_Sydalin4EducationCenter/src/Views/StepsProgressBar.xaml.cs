/*
 * Code-behind for a user control whose only logic is loading its XAML layout.
 */
using System.Windows.Controls;
namespace Sydalin4.EducationCenter.Views
{
    public partial class StepProgressBar : UserControl
    {
        public StepProgressBar()
        {
            InitializeComponent();
        }
    }
}
