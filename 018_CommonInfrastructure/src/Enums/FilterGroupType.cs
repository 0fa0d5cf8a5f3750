/*
 * Filter group categories. None is 0 and History, the last member, is 10.
 */
namespace Common.Infrastructure.Enums
{
    public enum FilterGroupType
    {
        None, 
        Canvas,
        Essentials,    
        Creative,
        Portrait,
        Pro,
        Deprecated,
        Overlays,
        More,
        Layers, 
        History
    }
}
