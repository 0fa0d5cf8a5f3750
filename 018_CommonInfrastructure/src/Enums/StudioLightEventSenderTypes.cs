namespace Common.Infrastructure.Enums;

/// <summary>
/// Types of objects which can send events to StudionLightPresenter
/// </summary>
public enum StudioLightEventSenderTypes
{
    /// <summary>
    /// Unknown is the first value, so it is also the default.
    /// </summary>
    Unknown, Filter, Image
}
