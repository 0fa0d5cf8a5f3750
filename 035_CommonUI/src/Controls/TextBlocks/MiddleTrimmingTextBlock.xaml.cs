/*
 * User control that exposes a bindable Text string; its code-behind holds only that property and
 * the InitializeComponent call.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.UI.Controls.TextBlocks
{
    /// <summary>
    /// Interaction logic for MiddleTrimmingTextBlock.xaml
    /// </summary>
    public partial class MiddleTrimmingTextBlock : UserControl
    {
        /// <summary>
        /// Registered with default metadata, so Text starts as null and changing it runs no
        /// callback in this class.
        /// </summary>
        public static DependencyProperty TextProperty = DependencyProperty.Register("Text",
                                                                                                                   typeof(string),
                                                                                                                   typeof(MiddleTrimmingTextBlock),
                                                                                                                   new PropertyMetadata());
        public string Text
        {
            get { return (string)this.GetValue(TextProperty); }
            set { this.SetValue(TextProperty, value); }
        }
        public MiddleTrimmingTextBlock()
        {
            InitializeComponent();
        }
    }
}
