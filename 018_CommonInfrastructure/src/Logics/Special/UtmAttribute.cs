using System;
using Common.Enums.Analytics;

namespace Common.Infrastructure.Logics.Special;

/// <summary>
/// The campaign labels of an event: source, medium and content.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class UtmAttribute : Attribute
{
    public UtmAttribute(UtmSource source, UtmMedium medium, string content)
    {
        Source = source;
        Medium = medium;
        Content = content;
    }

    public UtmSource Source { get; }

    public UtmMedium Medium { get; }

    public string Content { get; }
}
