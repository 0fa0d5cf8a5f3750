/*
 * A mutable holder of a video name, hint text and link that describe a filter.
 */
namespace Common.Infrastructure.Interfaces.Filters
{
    public interface IDescriptionInfo
    {
        string VideoName { get; set; }
        string Hint { get; set; }
        string Link { get; set; }
    }
}
