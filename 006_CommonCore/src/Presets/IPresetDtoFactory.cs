namespace Common.Core.Presets
{
    using Core.Interfaces;
    using Core.Interfaces.Filters;

    /// <summary>
    /// Builds the preset data objects used for creating new presets and previewing them.
    /// </summary>
    public interface IPresetDtoFactory
    {
        // создает новый дефолтный пресет и с названием newPresetName
        // в котором первым фильтром идет lensCorrection
        IFiltersGroupDTO CreateNewPreset(IImageDocument document, string newPresetName);

        // получает клон пресета (поиском по layerID) с названием "clone_"
        // служит для предпросмотра как будет выглядить фото с применением пресета (on main window)
        IFiltersGroupDTO CloneFiltersGroupForNewPreset(IImageDocument document, uint layerID);
    }
}
