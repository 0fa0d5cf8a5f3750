/*
 * Shortens the text of a TextBlock held as content, cutting characters from the middle and
 * inserting an ellipsis until it fits the width offered in measure. The full text lives in
 * _originalText. It comes either from the TextBlock's Text changes, watched through a property
 * descriptor, or from SourceText. MeasureOverride records the available size, and each arrange
 * trims again. While the shortened string is written back, the watcher is detached so the write is
 * not taken as new original text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Common.UI.Controls.TextBlocks
{
    public class TextBlockMiddleTrimmer : ContentControl
    {
        private const string Ellipsis = "...";

        /// <summary>
        /// One static descriptor for TextBlock.Text, used to add and remove each instance's change
        /// handler.
        /// </summary>
        private static readonly DependencyPropertyDescriptor _textPropertyDescriptor =
            DependencyPropertyDescriptor.FromProperty(TextBlock.TextProperty, typeof(TextBlock));

        public static readonly DependencyProperty SourceTextProperty =
            DependencyProperty.Register(
                nameof(SourceText),
                typeof(string),
                typeof(TextBlockMiddleTrimmer),
                new PropertyMetadata(string.Empty, OnSourceTextChanged));

        /// <summary>
        /// Untrimmed text; the TextBlock's Text holds the shortened form, so this is the only copy
        /// of the full string.
        /// </summary>
        private string _originalText;
        private Size _availableSize;
        private TextBlock _textBlock;

        public string SourceText
        {
            get { return (string)GetValue(SourceTextProperty); }
            set { SetValue(SourceTextProperty, value); }
        }

        public TextBlockMiddleTrimmer()
        {
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Remove then add leaves one subscription, whether Unloaded had detached the handler
            // or it was still attached.
            BlockTextChangedEvent();
            UnblockTextChangedEvent();
        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            BlockTextChangedEvent();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            if (oldContent is TextBlock old)
            {
                // The old block is unhooked so it no longer feeds _originalText.
                _textPropertyDescriptor.RemoveValueChanged(old, OnTextBlockTextChanged);
            }

            if (newContent is TextBlock newBlock)
            {
                _textBlock = newBlock;
                _textPropertyDescriptor.AddValueChanged(newBlock, OnTextBlockTextChanged);
                // Calling the handler directly captures the current text and trims it right away.
                OnTextBlockTextChanged(newBlock, EventArgs.Empty);
            }
            else
            {
                _textBlock = null;
                _originalText = null;
            }

            base.OnContentChanged(oldContent, newContent);
        }

        private void OnTextBlockTextChanged(object sender, EventArgs e)
        {
            if (sender is TextBlock tb)
            {
                _originalText = tb.Text;
                // Strings of three characters or fewer are never trimmed, since they are no longer
                // than the ellipsis itself.
                if (_originalText != null && _originalText.Length > 3)
                {
                    TrimText();
                }
            }
        }

        private static void OnSourceTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is TextBlockMiddleTrimmer x)
            {
                // A null new value fails this pattern, so the previous original text stays in
                // place.
                if (e.NewValue is string sourceValue)
                {
                    x._originalText = sourceValue;
                    if (sourceValue != null && sourceValue.Length > 3)
                    {
                        x.TrimText();
                    }
                }
            }
        }

        protected override Size MeasureOverride(Size constraint)
        {
            // The width may be infinite; then availableWidth is infinite and the full text is
            // always shown.
            _availableSize = constraint;
            return base.MeasureOverride(constraint);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var v = base.ArrangeOverride(arrangeBounds);
            if (_originalText != null && _originalText.Length > 3)
            {
                TrimText();
            }
            return v;
        }

        private void TrimText()
        {
            if (_textBlock == null || DesignerProperties.GetIsInDesignMode(_textBlock) || _originalText == null)
            {
                return;
            }

            // Example: width 200, padding 5 and 5, and a text block margin of 0 leave 190 units
            // for the text.
            double availableWidth = _availableSize.Width - Padding.Left - Padding.Right -
                _textBlock.Margin.Left - _textBlock.Margin.Right;

            if (availableWidth <= 0)
            {
                return;
            }

            // Widths are measured with this control's font settings, not with the TextBlock's own.
            var sourceText = new FormattedText(
                _originalText,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Foreground,
                new NumberSubstitution());

            var ellipsisTextRepresentation = new FormattedText(
                Ellipsis,
                CultureInfo.CurrentCulture,
                FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                FontSize,
                Foreground,
                new NumberSubstitution());

            // Every path below writes _textBlock.Text, so the watcher is detached first and
            // attached again after the write.
            BlockTextChangedEvent();

            var ellipsisWidth = ellipsisTextRepresentation.Width;
            var remainingWidth = availableWidth - ellipsisWidth;

            // Text that already fits is restored in full, as is any case where the space left
            // after the ellipsis is at most a third of its width; an ellipsis of 12 with 190
            // available leaves 178, well above the limit of 4.
            if (sourceText.Width <= availableWidth || remainingWidth <= ellipsisWidth / 3)
            {
                _textBlock.Text = _originalText;
                UnblockTextChangedEvent();
                return;
            }

            // Each pass drops the character at index Length/2 and measures again; remainingWidth
            // is positive here and an empty string has zero width, so the loop stops before the
            // text runs out.
            do
            {
                sourceText = new FormattedText(
                    RemoveMiddleSymbol(sourceText.Text),
                    CultureInfo.CurrentCulture,
                    FlowDirection.LeftToRight,
                    new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    FontSize,
                    Foreground,
                    new NumberSubstitution());

            } while (sourceText.Width > remainingWidth);

            var result = sourceText.Text;
            // Example: "abcdefgh" loses index 4 and then index 3 to give "abcfgh", and the
            // ellipsis goes in at index 3, giving "abc...fgh".
            _textBlock.Text = result.Insert(result.Length / 2, Ellipsis);
            UnblockTextChangedEvent();
        }

        private string RemoveMiddleSymbol(string text)
        {
            return text.Remove(text.Length / 2, 1);
        }

        private void BlockTextChangedEvent()
        {
            if (_textBlock != null)
            {
                _textPropertyDescriptor.RemoveValueChanged(_textBlock, OnTextBlockTextChanged);
            }
        }

        private void UnblockTextChangedEvent()
        {
            if (_textBlock != null)
            {
                _textPropertyDescriptor.AddValueChanged(_textBlock, OnTextBlockTextChanged);
            }
        }
    }
}
