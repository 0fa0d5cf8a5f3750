/*
 * Attached bool property that, when it turns true on a TextBlock, replaces the Text binding with
 * one that runs through CapsLockConverter. If Text was bound, the new binding reuses that
 * binding's path and source. Otherwise the current text becomes the source. Other element types
 * are ignored.
 */
using System.Windows;
using System.Windows.Controls;
using Common.MVVM.Converters;

namespace Common.MVVM.Behaviors
{
    public class TextBlockUppercaseBehavior
    {
        public static readonly DependencyProperty UppercaseProperty = DependencyProperty.RegisterAttached("Uppercase", 
            typeof(bool), 
            typeof(TextBlockUppercaseBehavior), 
            new PropertyMetadata(false, OnUppercaseChanged));

        public static bool GetUppercase(DependencyObject obj)
        {
            return (bool)obj.GetValue(UppercaseProperty);
        }

        public static void SetUppercase(DependencyObject obj, bool value)
        {
            obj.SetValue(UppercaseProperty, value);
        }

        /// <summary>
        /// WPF calls this only when the value actually changes, so setting true twice rebinds once.
        /// </summary>
        private static void OnUppercaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textblock = d as TextBlock;

            if (textblock == null)
            {
                return;
            }

            // Turning the property off returns early and leaves the converted binding in place;
            // the earlier binding is not restored.
            if (!(bool)e.NewValue)
            {
                return;
            }

            var bindingExpression = textblock.GetBindingExpression(TextBlock.TextProperty);

            var newBinding = new System.Windows.Data.Binding();
            if (bindingExpression != null)
            {
                // Only the Path and source of the existing binding are copied; its Mode and other
                // settings are not carried over.
                newBinding.Path = bindingExpression.ParentBinding.Path;
                // Only one source kind is carried over, checked in this order: ElementName, then
                // RelativeSource, then Source. With none set, the new binding resolves against the
                // DataContext.
                if (bindingExpression.ParentBinding.ElementName != null)
                {
                    newBinding.ElementName = bindingExpression.ParentBinding.ElementName;
                }
                else if (bindingExpression.ParentBinding.RelativeSource != null)
                {
                    newBinding.RelativeSource = bindingExpression.ParentBinding.RelativeSource;
                }
                else if (bindingExpression.ParentBinding.Source != null)
                {
                    newBinding.Source = bindingExpression.ParentBinding.Source;
                }
            }
            else
            {
                // With no binding, the current string itself is the source with an empty path, so
                // the converter receives that fixed text.
                newBinding.Source = textblock.Text;
            }
            newBinding.Converter = new CapsLockConverter();
            // SetBinding replaces the earlier binding or local value on Text.
            textblock.SetBinding(TextBlock.TextProperty, newBinding);
        }
    }
}
