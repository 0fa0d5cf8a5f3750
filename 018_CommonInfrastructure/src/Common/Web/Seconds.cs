namespace Common.Infrastructure.Common.Web;

/// <summary>
/// A time interval in whole seconds.
/// </summary>
public readonly record struct Seconds(int Value);
