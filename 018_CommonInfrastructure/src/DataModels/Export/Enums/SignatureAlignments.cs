/*
 * Nine signature anchor positions, listed row by row from top-left. Centre is an alias for
 * MiddleCenter, value 4.
 */
namespace Common.Infrastructure.DataModels.Export.Enums
{
    [System.Serializable]
    public enum SignatureAlignments
    {
        TopLeft,
        TopCenter,
        TopRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        BottomLeft,
        BottomCenter,
        BottomRight,
        Centre = MiddleCenter,
    }
}
