/*
 * Declares a memberless interface among the DAM core interfaces.
 */
namespace Sydalin.DAM.Core.Interfaces
{
    public interface IDateIntervalFormatter
    {
    }
}
