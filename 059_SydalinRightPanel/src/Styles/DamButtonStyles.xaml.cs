using System.Windows;

namespace Sydalin.RightPanel.Styles
{
    /// <summary>
    /// Логика взаимодействия для DamButtonStyles.xaml
    /// </summary>
    public partial class DamButtonStyles : ResourceDictionary
    {
    }
}
