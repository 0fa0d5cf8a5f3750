/*
 * A dialog that collects a custom crop aspect as a width and a height. It opens with the width box
 * focused and its text selected. Typed and pasted text is filtered through IsTextNumeric. On OK,
 * each box is checked, clamped to a fixed range, rounded, written back in invariant form and
 * pushed to its binding before the window closes.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Common.Crop.Views
{
    public partial class CropCustomAspectView : Window
    {
        /// <summary>
        /// Every accepted value is clamped to these bounds in ValidateInput and also rounded to
        /// three decimal places.
        /// </summary>
        private const double _minInput = 0.001d;
        private const double _maxInput = 99.999d;

        #region Constructors

        public CropCustomAspectView()
        {
            InitializeComponent();
            Loaded += OnLoaded;
        }

        #endregion

        #region Event handling

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs) => SelectTextInTextBox(tbWidth);

        #endregion

        #region Private methods

        private void SelectTextInTextBox(TextBox textBox)
        {
            // Forcing layout first means the box has been arranged by the time it takes focus and
            // its text is selected.
            textBox.UpdateLayout();

            textBox.Focus();
            textBox.SelectAll();
        }

        #endregion
    }

    public partial class CropCustomAspectView
    {
        #region Event handling

        /// <summary>
        /// Setting Handled discards the keystroke text unless it is the culture's decimal separator
        /// or parses as a number.
        /// </summary>
        private void TextBoxPreviewTextInput(object sender, TextCompositionEventArgs args) => 
            args.Handled = !IsTextNumeric(args.Text);

        #endregion

        #region Private methods

        /// <summary>
        /// The culture's separator is accepted on its own so that a lone typed separator passes.
        /// Anything else is parsed with the invariant culture, where NumberStyles.Any also allows
        /// signs, thousands separators and currency symbols.
        /// </summary>
        private static bool IsTextNumeric(string str) => 
            str.Equals(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) ||
            double.TryParse(str, NumberStyles.Any, CultureInfo.InvariantCulture, out _);

        #endregion
    }

    public partial class CropCustomAspectView
    {
        #region Event handling

        private void TextBoxPreviewExecuted(object sender, ExecutedRoutedEventArgs args)
        {
            if (args.Command == ApplicationCommands.Paste &&
                Clipboard.ContainsText())
            {
                // Only pastes are filtered. Marking the command handled stops non-numeric
                // clipboard text from being inserted.
                args.Handled = !IsTextNumeric(Clipboard.GetText());
            }
        }

        #endregion
    }

    public partial class CropCustomAspectView
    {
        #region Event handling

        private void CancelOnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;

            Close();
        }

        private void OkOnClick(object sender, RoutedEventArgs e)
        {
            // Width is validated first. If it fails, height is neither checked nor rewritten, and
            // the result is false.
            DialogResult = ValidateInput(tbWidth) && ValidateInput(tbHeight);

            Close();
        }

        #endregion

        #region Private methods

        private bool ValidateInput(TextBox textBox)
        {
            if (!IsTextNumeric(textBox.Text))
            {
                return false;
            }

            string decimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // Both ',' and '.' become the current culture's separator before parsing. For example,
            // "1.5" under a comma culture becomes "1,5" and parses as 1.5.
            if (!double.TryParse(textBox.Text.Replace(",", decimalSeparator).Replace(".", decimalSeparator), out double value))
            {
                return false;
            }

            // Examples: 0.0001 becomes "0.001", 150 becomes "99.999", and 12.34567 becomes
            // "12.346", always with '.' as the separator.
            textBox.Text = value < _minInput ? _minInput.ToString(CultureInfo.InvariantCulture) :
                                               value > _maxInput ? _maxInput.ToString(CultureInfo.InvariantCulture) :
                                               Math.Round(value, 3).ToString(CultureInfo.InvariantCulture);

            // Pushes the rewritten text to the bound source now; the null-conditional skips this
            // when Text has no binding.
            BindingOperations.GetBindingExpression(textBox, TextBox.TextProperty)?.UpdateSource();

            return true;
        }

        #endregion
    }
}
