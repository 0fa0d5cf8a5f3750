using System.Windows;
using System.Windows.Controls;

namespace Common.ProgressIndicator.Styles
{
    public partial class ProgressStyles : ResourceDictionary
    {
    }
}
