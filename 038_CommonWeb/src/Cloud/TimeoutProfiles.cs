namespace Common.Web.Cloud;

/// <summary>
/// Predefined timeout/retry profiles for the cloud endpoints.
/// </summary>
public static class TimeoutProfiles
{
    public static readonly TimeoutProfile Default = new TimeoutProfile(90, 30, 3);

    /// <summary>
    /// Both first values exceed Default's; the third matches it.
    /// </summary>
    public static readonly TimeoutProfile AiAssistant = new TimeoutProfile(120, 60, 3);
}
