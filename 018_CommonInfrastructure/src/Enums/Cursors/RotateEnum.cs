namespace Common.Infrastructure.Enums.Cursors;

/// <summary>
/// Represents rotation enum
/// Rotation enum value from one standard for cursor rotation
/// </summary>
public enum RotateEnum
{
    /// <summary>
    /// Represents none value
    /// </summary>
    None = 0,
    /// <summary>
    /// Represents top left position
    /// </summary>
    TopLeft = 1,
    /// <summary>
    /// Represents top position
    /// </summary>
    Top = 2,
    /// <summary>
    /// Represents top right position
    /// </summary>
    TopRight = 3,
    /// <summary>
    /// Represents right position
    /// </summary>
    Right = 4,
    /// <summary>
    /// Represents bottom right position
    /// </summary>
    BottomRight = 5,
    /// <summary>
    /// Represents bottom position
    /// </summary>
    Bottom = 6,
    /// <summary>
    /// Represents bottom left position
    /// </summary>
    BottomLeft = 7,
    /// <summary>
    /// Represents left position
    /// </summary>
    Left = 8
}
