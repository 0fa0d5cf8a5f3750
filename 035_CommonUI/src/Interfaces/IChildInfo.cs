/*
 * Declares a single lookup that returns the Rect of the child at a given index.
 */
using System.Windows;

namespace Common.UI.Interfaces
{
    public interface IChildInfo
    {
        Rect GetChildRect(int itemIndex);
    }
}
