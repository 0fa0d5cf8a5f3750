/*
 * Extends the standard WPF combo box with two extra dependency properties, a caption string and a
 * width, which this class only stores and exposes. The static constructor redirects default style
 * lookup to this type, so a style keyed to EffectCombobox is applied instead of the base ComboBox
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// A combobox with a configurable caption.
    /// </summary>
    public class EffectCombobox : ComboBox
    {
        #region "Properties"

        /// <summary>
        /// Registered with empty metadata, so an unset Caption reads as null.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string),
                typeof(EffectCombobox), new PropertyMetadata());
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        /// <summary>
        /// With empty metadata, an unset ComboboxWidth reads as 0.0; no code in this class reads
        /// the value.
        /// </summary>
        public static readonly DependencyProperty ComboboxWidthProperty =
            DependencyProperty.Register("ComboboxWidth", typeof(double),
                typeof(EffectCombobox), new PropertyMetadata());
        public double ComboboxWidth
        {
            get => (double)GetValue(ComboboxWidthProperty);
            set => SetValue(ComboboxWidthProperty, value);
        }

        #endregion

        #region "Constructor/overrides"

        static EffectCombobox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectCombobox), 
                new FrameworkPropertyMetadata(typeof(EffectCombobox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #endregion
    }
}
