/*
 * Recolors the step names in a history list box each time its selection changes. Items before the
 * selected one get the grey brush. The selected item and every item after it get the white brush.
 * Both brushes are parsed once and shared by all instances.
 */
namespace Common.UI.Controls.History.Behaviors
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    using Common.MVVM.Helper;

    using Microsoft.Xaml.Behaviors;

    public class HistoryListBoxActiveItemsBehavior : Behavior<ListBox>
    {
        private static readonly SolidColorBrush _unAppliedStepTextColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#a1a1a1");
        private static readonly SolidColorBrush _appliedStepTextColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#ffffff");

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.SelectionChanged += ListBoxSelectionChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.SelectionChanged -= ListBoxSelectionChanged;
        }

        static void ListBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            RecolorItems(sender);
        }

        private static void RecolorItems(object sender)
        {
            var listBox = sender as ListBox;
            // With nothing selected, no recoloring happens and the previous colors stay.
            if (listBox is null || listBox.SelectedItem is null)
            {
                return;
            }

            // The brush switches once, at the selected index, and stays white for the rest of the
            // loop. For example, with 5 items and index 2, items 0–1 are grey and items 2–4 are
            // white.
            SolidColorBrush activeTextColor = _unAppliedStepTextColor;
            for (int i = 0; i < listBox.Items.Count; i++)
            {
                if (i == listBox.SelectedIndex)
                {
                    activeTextColor = _appliedStepTextColor;
                }

                var listBoxItem = listBox.ItemContainerGenerator.ContainerFromIndex(i) as ListBoxItem;
                // Items whose containers have not been generated are skipped and keep their old
                // color.
                if (listBoxItem is null)
                {
                    continue;
                }

                var textBlock = UIHelper.FindChild(listBoxItem, "StepNameText") as TextBlock;
                // Assigns only when the brush differs, which avoids needless property changes.
                if (textBlock != null && !Equals(textBlock.Foreground, activeTextColor))
                {
                    textBlock.Foreground = activeTextColor;
                }
            }
        }
    }
}
