using Common.Core.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Interface for provide filter ident color picker.
    /// </summary>
    public interface IFilterIconsColorProvider
    {
        /// <summary>
        /// Gets identcolor by index.
        /// </summary>
        /// <param name="iconColor">Icon color.</param>
        /// <returns>Color string.</returns>
        string GetIconColor(IconColor iconColor);

        /// <summary>
        /// Gets default color.
        /// </summary>
        string DefaultColor { get; }
    }
}
