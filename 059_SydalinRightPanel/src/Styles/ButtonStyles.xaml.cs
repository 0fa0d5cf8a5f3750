using System.Windows;

namespace Sydalin.RightPanel.Styles
{
    /// <summary>
    /// Логика взаимодействия для ButtonStyles.xaml
    /// </summary>
    public partial class ButtonStyles : ResourceDictionary
    {
    }
}
