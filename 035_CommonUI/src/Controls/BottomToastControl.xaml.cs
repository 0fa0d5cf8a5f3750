/*
 * Toast-style user control whose code-behind holds only a message string, exposed as a dependency
 * property so the text can be bound or styled from XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls
{
    /// <summary>
    /// Interaction logic for BottomToastControl.xaml
    /// </summary>
    public partial class BottomToastControl : UserControl
    {
        public BottomToastControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Registered with default metadata, so the message starts as null and changing it runs no
        /// callback in this class.
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
           DependencyProperty.Register(nameof(MessageText), typeof(string), typeof(BottomToastControl), new PropertyMetadata());

        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
    }
}
