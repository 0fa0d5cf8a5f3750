// Stand-in for the Cropping control library (a small working replacement, written for this project from the crop view model's calls): the crop frame point under the pointer.
namespace Cropping.Enums
{
    public enum PointPositionEnum
    {
        None,
        Center,
        Top,
        Bottom,
        Left,
        Right,
        TopLeft,
        BottomLeft,
        BottomRight
    }
}
