/*
 * A WPF user control whose content and layout come entirely from its XAML.
 */
using System.Windows.Controls;

namespace Common.BatchProcessing.Views
{
    public partial class Sydalin4ProcessingView : UserControl
    {
        /// <summary>
        /// Must run first, because elements named in the XAML stay null until it completes.
        /// </summary>
        public Sydalin4ProcessingView() => InitializeComponent();
    }
}
