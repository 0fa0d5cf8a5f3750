/*
 * Contract for a tree item whose caption can be edited in place.
 */
namespace Common.UI.Interfaces
{
    public interface ITreeItemViewModel
    {
        bool IsCaptionEditing { get; set; }

        string Caption { get; set; }
    }
}
