using Common.Infrastructure.Interfaces.Filters;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Interface for order filters view models.
    /// </summary>
    public interface IFiltersOrderProvider
    {
        /// <summary>
        /// Gets filter order.
        /// </summary>
        /// <returns>Bytearray.</returns>
        byte[] GetFiltersOrder();
    }
}
