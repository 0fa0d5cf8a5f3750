using System.Windows;
using System.Windows.Controls;

namespace Sydalin.RightPanel.TemplateSelectors
{
    public class NavigationPanelTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SydalinTemplate { get; set; }
        public DataTemplate DamTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item counts as false and picks SydalinTemplate; any non-null item must be a
            // boxed bool or the cast throws.
            return (bool)(item ?? false) ? DamTemplate : SydalinTemplate;
        }
    }
}
