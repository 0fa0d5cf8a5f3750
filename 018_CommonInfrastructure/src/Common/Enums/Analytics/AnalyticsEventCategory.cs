/*
 * Names analytics event categories; it has one member, MaskSections.
 */
namespace Common.Enums.Analytics;

public enum AnalyticsEventCategory
{
    MaskSections,
}
