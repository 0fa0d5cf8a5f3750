/*
 * Empty code-behind for the toolbar style resource dictionary.
 */
using System.Windows;

namespace Common.SetOrientation.Views
{
    public partial class ToolBarSetOrientationStyles : ResourceDictionary
    {
        public ToolBarSetOrientationStyles()
        {
        }
    }
}
