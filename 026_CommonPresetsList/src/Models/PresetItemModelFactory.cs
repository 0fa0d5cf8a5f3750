/*
 * Builds preset item models by giving each one a filters group along with the shared services
 * injected here: the template applier, presets storage, preset saver, document state reporter,
 * amount applier and preview cache. A temporary preset first gets a new filters group from the
 * filters group factory, built from a name, and then goes through the same creation path as any
 * other preset. The filters group factory is used only for temporary presets and is never passed
 * on to the models.
 */
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Presets;
using Common.PresetsList.Models.Interfaces;
using Common.PresetsList.Models.PresetPreview.Cache;

namespace Common.PresetsList.Models
{
    public class PresetItemModelFactory : IPresetItemModelFactory
    {
        private readonly IPresetsStorage _presetsStorage;
        private readonly ITemplateApplier _templateApplier;
        private readonly IPresetSaver _presetSaver;
        private readonly IDocumentStateReporter _documentStateReporter;
        private readonly IPresetAmountApplier _amountApplier;
        private readonly IFiltersGroupFactory _filtersGroupFactory;
        private readonly IPresetPreviewCache _presetPreviewCache;

        /// <summary>
        /// Stores each dependency as given, with no null checks. Every model this factory creates
        /// shares these same instances.
        /// </summary>
        public PresetItemModelFactory(IPresetsStorage presetsStorage,
                                      ITemplateApplier templateApplier,
                                      IDocumentStateReporter documentStateReporter,
                                      IPresetAmountApplier amountApplier,
                                      IPresetSaver presetSaver,
                                      IFiltersGroupFactory filtersGroupFactory,
                                      IPresetPreviewCache presetPreviewCache)
        {
            _presetsStorage = presetsStorage;

            _templateApplier = templateApplier;
            _documentStateReporter = documentStateReporter;
            _presetSaver = presetSaver;
            _amountApplier = amountApplier;
            _filtersGroupFactory = filtersGroupFactory;
            _presetPreviewCache = presetPreviewCache;
        }

        public IPresetItemModel CreatePresetItem(IFiltersGroupDTO filtersGroup)
        {
            // Each call creates a new model and keeps no reference to it here. All models share
            // the one preview cache and amount applier.
            var model = new PresetItemModel(filtersGroup,
                                            _templateApplier,
                                            _presetsStorage,
                                            _presetSaver,
                                            _documentStateReporter,
                                            _amountApplier,
                                            _presetPreviewCache);

            return model;
        }

        public IPresetItemModel CreateTemporaryPreset(string name)
        {
            // Passes 0 as the first argument together with the given name. The resulting group is
            // then wrapped exactly like a stored preset.
            var filtersGroup = _filtersGroupFactory.CreateFiltersGroupDTO(0, name);
            var tempPreset = CreatePresetItem(filtersGroup);

            return tempPreset;
        }
    }
}
