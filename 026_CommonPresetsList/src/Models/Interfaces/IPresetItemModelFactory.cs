/*
 * Declares creating preset item models from a filters group, or temporary ones from only a name.
 */
using Common.Core.Interfaces.Filters;

namespace Common.PresetsList.Models.Interfaces
{
    public interface IPresetItemModelFactory
    {
        IPresetItemModel CreatePresetItem(IFiltersGroupDTO filtersGroup);
        IPresetItemModel CreateTemporaryPreset(string name);
    }
}
