// Stand-in for the Cropping control library (plain: its names only, no crop control), written for this project: the crop frame point under the pointer.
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
