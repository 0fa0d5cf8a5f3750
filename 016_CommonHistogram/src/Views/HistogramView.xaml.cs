using System.Windows.Controls;

namespace Common.Histogram.Views
{
    /// <summary>
    /// Interaction logic for HistogramView.xaml
    /// </summary>
    public partial class HistogramView : UserControl
    {
        public HistogramView()
        {
            // InitializeComponent loads the XAML layout; named elements are null before it runs.
            InitializeComponent();
        }
    }
}
