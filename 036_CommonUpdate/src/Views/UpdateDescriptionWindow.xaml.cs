/*
 * Internal WPF window whose constructor only builds its content from XAML.
 */
using System.Windows;

namespace Common.Update.Views
{
    internal partial class UpdateDescriptionWindow : Window
    {
        internal UpdateDescriptionWindow()
        {
            InitializeComponent();
        }
    }
}
