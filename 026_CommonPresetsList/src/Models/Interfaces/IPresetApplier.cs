using System.Threading.Tasks;

using Common.Core.Interfaces.Filters;

namespace Common.PresetsList.Models.Interfaces
{
    /// <summary>
    /// Интерфейс определяющий функциональность подписывающегося объекта
    /// применять преднастроенный набор фильтров
    /// </summary>
    public interface IPresetApplier
    {
        /// <summary>
        /// Применить преднастроенный набор фильтров
        /// </summary>
        /// <param name="preset">
        /// Преднастроенный набор фильтров
        /// </param>
        /// <returns>
        /// Результат применения набора фильтров
        /// </returns>
        Task<bool> ApplyPresetAsync(IFiltersGroupDTO preset);
    }
}
