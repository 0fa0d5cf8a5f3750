/*
 * Adds a bindable WatermarkText string to the masked text box, and the code here only stores the
 * value.
 */
using System.Windows;

namespace Common.Login.Controls
{
    public class WatermarkedMaskedTextBox : MaskedTextBox
    {
        private const string _defaultWatermark = "";

        public string WatermarkText
        {
            get { return (string)GetValue(WatermarkTextProperty); }
            set { SetValue(WatermarkTextProperty, value); }
        }

        // Using a DependencyProperty as the backing store for WatermarkText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty WatermarkTextProperty =
            DependencyProperty.Register("WatermarkText", typeof(string), typeof(WatermarkedMaskedTextBox), new PropertyMetadata(null));

        /// <summary>
        /// Chains to the string constructor with the constant default, so WatermarkText is set
        /// during construction instead of keeping the property's null default.
        /// </summary>
        public WatermarkedMaskedTextBox()
            : this(_defaultWatermark)
        {
        }

        public WatermarkedMaskedTextBox(string watermark)
        {
            WatermarkText = watermark;
        }
    }
}
