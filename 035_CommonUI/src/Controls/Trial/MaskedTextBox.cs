/*
 * Text box that, once Mask is set, reformats its trimmed text on every change. It drops characters
 * other than letters, digits and whitespace and inserts a dash wherever Mask has one. Assigning
 * Text inside the handler raises TextChanged again. _textboxChangedFireNumber lets only the outer
 * pass compute the caret position, and whichever pass finds the counter at 1 restores it.
 */
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.UI.Controls.Trial;

public class MaskedTextBox : TextBox
{
    public static readonly DependencyProperty MaskProperty = DependencyProperty.Register(nameof(Mask), typeof(string), typeof(MaskedTextBox), new PropertyMetadata(null));
    private readonly Regex regEx = new Regex("^[a-zA-Z0-9\\s]*$");

    private string _text;

    public int _textboxChangedFireNumber;
    private int _caretIndex;

    public string Mask
    {
        get => (string)GetValue(MaskProperty);
        set => SetValue(MaskProperty, value);
    }

    public MaskedTextBox()
        : base()
    {
        PreviewKeyDown += OnPreviewKeyDown;
        TextChanged += OnTextChanged;
    }

    private void OnPreviewKeyDown(object sender, KeyEventArgs e)
    {
    }

    private void OnTextChanged(object sender, TextChangedEventArgs e)
    {
        if (string.IsNullOrEmpty(Mask) || sender is not MaskedTextBox maskedTextBox)
        {
            return;
        }

        var text = maskedTextBox.Text.Trim();

        if (text.Length > 0)
        {
            // Text longer than Mask leaves the last formatted value in _text, so the new input is
            // replaced by it.
            if (text.Length <= Mask.Length)
            {
                _text = CheckAndFormatText(text);
            }

            if (_textboxChangedFireNumber == 0)
            {
                var fix = 0;
                foreach (TextChange textChange in e.Changes)
                {
                    // An insertion ending at a multiple of 5 moves the caret one position further.
                    if (textChange.AddedLength > 0 &&  (textChange.Offset + textChange.AddedLength) % 5  == 0)
                    {
                        fix = 1;
                    }
                }
                _caretIndex = CaretIndex + fix;
                _textboxChangedFireNumber++;
            }

            Text = _text;
        }

        if (_textboxChangedFireNumber == 1)
        {
            CaretIndex = _caretIndex;
            _textboxChangedFireNumber = 0;
        }
    }

    private string CheckAndFormatText(string text)
    {
        var stringBuilder = new StringBuilder();
        if (text != null)
        {
            for (int i = 0; i < text.Length; i++)
            {
                var symbol = text.Substring(i, 1);
                if (regEx.IsMatch(symbol))
                {
                    stringBuilder.Append(symbol);
                }
            }
            return MaskText(stringBuilder.ToString());
        }
        else
        {
            return "";
        }
    }
    private string MaskText(string source)
    {
        var stringBuilder = new StringBuilder();
        try
        {
            var j = 0;
            // j counts the dashes added so far, so Mask is read at i + j; mask "XXXX-XXXX" with
            // source "ABCDE" gives "ABCD-E".
            for (var i = 0; i < source.Length; i++)
            {
                if (Mask[i + j] == '-')
                {
                    stringBuilder.Append('-');
                    j++;
                }
                stringBuilder.Append(source.Substring(i, 1));
            }
            return stringBuilder.ToString();
        }
        catch
        {
            // Reading past the end of Mask lands here and returns the filtered text unmasked: mask
            // "XX-XX" with "ABCDE" gives "ABCDE".
            return source;
        }

    }


}
