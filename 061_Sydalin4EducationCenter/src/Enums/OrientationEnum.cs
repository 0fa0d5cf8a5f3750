/*
 * Four placements: vertical center or top, each on the left or right.
 */
namespace Sydalin4.EducationCenter.Enums
{
    public enum OrientationEnum
    {
        CenterLeft,
        CenterRight,
        TopLeft,
        TopRight        
    }
}
