/*
 * Names three technical analytics measurements, numbered 0 to 2 in declaration order.
 */
namespace Common.Infrastructure.Enums.Analytics
{
    public enum TechnicalAnalyticsName
    {
        ApplicationStart,
        ImageProcessing,
        ImageWorkflowDuration
    }
}
