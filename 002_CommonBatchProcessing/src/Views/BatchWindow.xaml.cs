/*
 * Code-behind for ProcessingWindow; the constructor only loads the window's XAML layout.
 */
using System.Windows;

namespace Common.BatchProcessing.Views
{
    public partial class ProcessingWindow : Window
    {
        public ProcessingWindow()
        {
            InitializeComponent();
        }
    }
}
