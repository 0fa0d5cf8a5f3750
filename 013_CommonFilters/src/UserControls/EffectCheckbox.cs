/*
 * Extends the standard WPF check box with two extra dependency properties, a caption string and a
 * width, which this class only stores and exposes. The static constructor redirects default style
 * lookup to this type, so a style keyed to EffectCheckbox is applied instead of the base CheckBox
 * style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Common.Filters.UserControls
{
    /// <summary>
    /// A checkbox with a configurable caption.
    /// </summary>
    public class EffectCheckbox : CheckBox
    {
        #region "Properties"

        /// <summary>
        /// Registered with empty metadata, so an unset Caption reads as null.
        /// </summary>
        public static readonly DependencyProperty CaptionProperty =
            DependencyProperty.Register("Caption", typeof(string),
                typeof(EffectCheckbox), new PropertyMetadata());
        public string Caption
        {
            get => (string)GetValue(CaptionProperty);
            set => SetValue(CaptionProperty, value);
        }

        /// <summary>
        /// With empty metadata, an unset CheckboxWidth reads as 0.0; no code in this class reads
        /// the value.
        /// </summary>
        public static readonly DependencyProperty CheckboxWidthProperty =
            DependencyProperty.Register("CheckboxWidth", typeof(double),
                typeof(EffectCheckbox), new PropertyMetadata());
        public double CheckboxWidth
        {
            get => (double)GetValue(CheckboxWidthProperty);
            set => SetValue(CheckboxWidthProperty, value);
        }

        #endregion

        #region "Constructor/overrides"

        static EffectCheckbox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(EffectCheckbox), 
                new FrameworkPropertyMetadata(typeof(EffectCheckbox)));
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        #endregion
    }
}
