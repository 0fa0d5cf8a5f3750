/*
 * Limits a TextBox to letters, digits and whitespace, and reshapes the input to fit the Mask
 * string. On each text change it filters the text, adds a dash wherever the Mask has one, and
 * upper-cases the result. If the input is longer than the Mask, the last accepted text is put
 * back. When Mask is empty, the text is left untouched.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.Login.Controls
{
    public class MaskedTextBox : TextBox
    {
        public string Mask
        {
            get { return (string)GetValue(MaskProperty); }
            set { SetValue(MaskProperty, value); }
        }

        // Using a DependencyProperty as the backing store for Mask. This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaskProperty = DependencyProperty.Register("Mask", typeof(string),
            typeof(MaskedTextBox), new PropertyMetadata(null));

        /// <summary>
        /// Each character is tested on its own, so this works as a per-character allow list that
        /// drops dashes and punctuation.
        /// </summary>
        private readonly Regex regEx = new Regex("^[a-zA-Z0-9\\s]*$");
        /// <summary>
        /// Holds the last formatted text, before upper-casing, and is written back when the input
        /// grows past the Mask length.
        /// </summary>
        private string _text;

        public MaskedTextBox()
        {
            PreviewKeyDown += OnPreviewKeyDown;
            TextChanged += OnTextChanged;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        private void OnTextChanged(object sender, TextChangedEventArgs e)
        {
            var textBox = sender as MaskedTextBox;

            if (string.IsNullOrEmpty(Mask) || textBox == null) return;

            var inputText = textBox.Text.Trim();

            if (inputText.Length > 0)
            {
                if (inputText.Length <= Mask.Length)
                {
                    _text = CheckAndFormatText(inputText);
                    // Assigning Text raises TextChanged again, and that second pass strips and
                    // re-inserts the same dashes, so the result stays the same.
                    Text = _text.ToUpper();
                }
                else
                {
                    Text = _text;
                }
            }

            // Puts the caret at the end so typing continues after the rewritten text.
            CaretIndex = Text.Length;
        }

        private string CheckAndFormatText(string text)
        {
            var buffer = new StringBuilder();

            if (text != null)
            {
                for (var i = 0; i < text.Length; i++)
                {
                    var sub = text.Substring(i, 1);
                    if (regEx.IsMatch(sub))
                        buffer.Append(sub);
                }
                return MaskText(buffer.ToString());
            }
            return buffer.ToString();
        }

        private string MaskText(string source)
        {
            var buffer = new StringBuilder();
            try
            {
                var offset = 0;
                for (var i = 0; i < source.Length; i++)
                {
                    // Example: Mask "AAA-AAA" and source "ABCD" give "ABC-D", because offset
                    // counts the dashes already added so the Mask index keeps pace with the
                    // output. Running past the end of the Mask throws, and the catch returns the
                    // source unmasked.
                    if (Mask[i + offset] == '-')
                    {
                        buffer.Append("-");
                        offset++;
                    }
                    buffer.Append(source.Substring(i, 1));
                }
                return buffer.ToString();
            }
            catch
            {
                return source;
            }
        }
    }
}
