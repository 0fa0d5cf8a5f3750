/*
 * Rebuilds a layer's filters group DTO from a property-list dictionary saved in edit history.
 * ParseFiltersGroup reads the "SubLayersStates" array, and each entry becomes a FilterDTO through
 * ParseFilter and ParseDefaultFilter, which restore flags, mask history, effect values and nested
 * sub-filters. Effects always start as clones of the defaults that AdjustmentLayerInfo gives for
 * the layer, and stored data replaces them only when a matching parameter node carries the
 * expected OptionalDataType. After parsing, the group is matched to a workspace, gets a fresh UUID
 * if none was stored, and copies lens-correction effect values into the layer's DevelopParameters.
 * The container must already resolve IFiltersInfo, IWorkspacesList and IFiltersGroupFactory before
 * construction.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure;
using ApplicationEnvironment = Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Collections.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Loggers;
using MiplWrapper;
using PListNet;
using PListNet.Nodes;
using Unity;

namespace Common.Core.Models.HistoryStep
{
    /// <summary>
    /// Группа фильтров.
    /// </summary>
    internal class DeserializeFiltersGroup
    {
        /// <summary>
        /// Turns file names stored in optional data into resource paths.
        /// </summary>
        private readonly ICacheManager _cacheManager;
        /// <summary>
        /// Gives every FilterDTO built here a new ID, sub-filters included.
        /// </summary>
        private readonly INumberGeneratorService _numberGeneratorService;
        /// <summary>
        /// Maps a FilterType to its AdjustmentLayerInfo; a type with no info makes ParseFilter skip
        /// that stored filter.
        /// </summary>
        private readonly IFiltersInfo _filtersInfo;
        private readonly IWorkspacesList _workspacesList;
        private readonly IFiltersGroupFactory _filtersGroupFactory;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="cacheManager"><see cref="ICacheManager"/> - Работа с кэш файлами.</param>
        /// <param name="numberGeneratorService"><see cref="INumberGeneratorService"/> - Генератор чисел.</param>
        internal DeserializeFiltersGroup(ICacheManager cacheManager, INumberGeneratorService numberGeneratorService)
        {
            // Resolved once at construction from the global container, so the container must be
            // configured before any instance is created.
            _filtersInfo = ApplicationEnvironment.IOContainer.Instance.Resolve<IFiltersInfo>();
            _workspacesList = ApplicationEnvironment.IOContainer.Instance.Resolve<IWorkspacesList>();
            _filtersGroupFactory = ApplicationEnvironment.IOContainer.Instance.Resolve<IFiltersGroupFactory>();
            _cacheManager = cacheManager;
            _numberGeneratorService = numberGeneratorService;
        }

        /// <summary>
        /// Парсинг группы фильтров.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="node"><see cref="DictionaryNode"/> - Корневой Словарь проекта.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <returns>Группа фильтров.</returns>
        internal IFiltersGroupDTO ParseFiltersGroup<T>(DictionaryNode node, ILayer layer, IDeserializeSpecific<T> deserializeSpecific)
            where T : IImageDocument
        {
            IFiltersGroupDTO filtersGroup = _filtersGroupFactory.CreateFiltersGroupDTO();

            // Temporary value only: it is overwritten with the stored "EffectsAmount" further
            // down.
            filtersGroup.Amount = layer.FiltersAmount;
            // Stays "User" when no workspace matches the parsed filters.
            filtersGroup.GroupIdentifier = "User";

            // Filters must be set before the workspace lookup and SetLayerDevelopParameters,
            // because both read filtersGroup.Filters.
            filtersGroup.SetFilters(ParseFilters(deserializeSpecific, node, layer));

            // May come back empty; an empty or null UUID is replaced with a new GUID below.
            filtersGroup.Uuid = PListParseHelper.GetValueStringNode(node, "PresetUUID");

            // Hidden filters take no part in matching a workspace.
            IList<IFilterDTO> validFilters = filtersGroup.Filters.Where(f => !f.IsHidden).ToList();

            WorkspaceInfo workspace = _workspacesList.FindWorkspace(validFilters);

            if (workspace != null)
            {
                // The matched workspace identifier also goes onto the layer, so group and layer
                // keep the same workspace id.
                filtersGroup.GroupIdentifier = workspace.Identifier;

                (layer as Layer).SetWorkspaceId(workspace.Identifier);
            }

            if (string.IsNullOrEmpty(filtersGroup.Uuid))
            {
                filtersGroup.Uuid = Guid.NewGuid().ToString();
            }

            // The stored amount replaces the layer's amount set above.
            filtersGroup.Amount = PListParseHelper.GetValueRealNode(node, "EffectsAmount");

            // Runs last, once filters and sub-filters are complete.
            SetLayerDevelopParameters(layer, filtersGroup);

            return filtersGroup;
        }

        /// <summary>
        /// Установка значений маски для истории редактирования ACR.
        /// </summary>
        /// <param name="node"><see cref="DictionaryNode"/> - Сохраненные данные истории изменения маски.</param>
        /// <param name="filter"><see cref="IFilterDTO"/> - ДТО Фильтра у которого маска.</param>
        protected void SetFilterMaskState(DictionaryNode node, FilterDTO filter)
        {
            // A null node leaves the filter's mask untouched.
            if (node == null)
            {
                return;
            }

            // Restores the recorded brush strokes of the mask from the "HistoryBrushStack" array.
            filter.MaskHistoryInfo = SerializeMaskHelper.DeserializeMaskHistory(PListParseHelper.GetArrayNode(node, "HistoryBrushStack"));

            string historyTailId = PListParseHelper.GetValueStringNode(node, "HistoryMaskName");
            string historyHeadId = PListParseHelper.GetValueStringNode(node, "HistoryMaskState");
            // Both stored values are file names, so directory and extension are stripped before
            // parsing; a value that does not parse leaves its GUID as Guid.Empty.
            Guid.TryParse(Path.GetFileNameWithoutExtension(historyTailId), out Guid newGuid);
            Guid.TryParse(Path.GetFileNameWithoutExtension(historyHeadId), out Guid curGuid);
            // The state is set when at least one of the two GUIDs parsed, so the other may still
            // be Guid.Empty; the head (state) GUID is passed first and the tail (name) GUID
            // second.
            if (newGuid != Guid.Empty || curGuid != Guid.Empty)
            {
                filter.SetMaskStateFromHistory(curGuid, newGuid);
            }
        }

        /// <summary>
        /// Парсинг фильтров.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="rootNode"><see cref="DictionaryNode"/> - Корневой Словарь проекта.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <returns>Лист фильров.</returns>
        private List<IFilterDTO> ParseFilters<T>(IDeserializeSpecific<T> deserializeSpecific, DictionaryNode rootNode, ILayer layer)
            where T : IImageDocument
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();

            // With no "SubLayersStates" array the result is an empty list, not null.
            ArrayNode filtersArray = PListParseHelper.GetArrayNode(rootNode, "SubLayersStates");

            if (filtersArray != null)
            {
                foreach (PNode node in filtersArray)
                {
                    // Each entry is cast with "as", so an entry that is not a dictionary reaches
                    // ParseFilter as null.
                    IFilterDTO filter = ParseFilter(deserializeSpecific, node as DictionaryNode, layer);

                    // Entries with no identifier or an unknown filter type yield null and are
                    // dropped, so the list can be shorter than the stored array.
                    filters.AddIfNotNull(filter);
                }
            }

            return filters;
        }

        /// <summary>
        /// Парсинг одного фильтра.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="filterNode"><see cref="DictionaryNode"/> - Сериализованый фильтр.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <returns>Фильтр.</returns>
        private IFilterDTO ParseFilter<T>(IDeserializeSpecific<T> deserializeSpecific, DictionaryNode filterNode, ILayer layer)
            where T : IImageDocument
        {
            // A filter entry without "LayerIdentifier" is skipped.
            string identifier = PListParseHelper.GetValueStringNode(filterNode, "LayerIdentifier");

            if (string.IsNullOrEmpty(identifier))
            {
                return null;
            }

            // How a stored identifier maps to a FilterType depends on the document type.
            FilterType filterType = deserializeSpecific.DeserializeFilterIdentifier(identifier);

            AdjustmentLayerInfo adjustmentLayerInfo = _filtersInfo.GetAdjustmentLayerInfo(filterType);

            // Identifiers with no registered filter info are logged and skipped rather than
            // failing the whole group.
            if (adjustmentLayerInfo == null)
            {
                Log.Warning("CAN NOT PARSE FILTER: " + identifier + " !");

                return null;
            }

            return ParseDefaultFilter(deserializeSpecific, adjustmentLayerInfo, filterNode, layer);
        }

        /// <summary>
        /// Парсинг дефолтных фильтров.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="filterInfo"><see cref="AdjustmentLayerInfo"/> - Информация об фильтре.</param>
        /// <param name="filterNode"><see cref="DictionaryNode"/> - Сериализованый фильтр.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <returns>Дефолтный фильтр.</returns>
        private IFilterDTO ParseDefaultFilter<T>(IDeserializeSpecific<T> deserializeSpecific, AdjustmentLayerInfo filterInfo, DictionaryNode filterNode, ILayer layer)
            where T : IImageDocument
        {
            // Name, order and effect groups come from the registered info, not from the node; the
            // ID is new on every call.
            FilterDTO filter = new FilterDTO(filterInfo.FilterType, filterInfo.Name, filterInfo.NameOriginal, filterInfo.Order, filterInfo.EffectsGroups, _numberGeneratorService.GetNextID());

            // Flags, opacity and blend mode are applied first, then mask history.
            SetFilterValues(filterNode, filter);

            SetFilterMaskState(filterNode, filter); // Добавление шагов рисования.

            List<IEffectDTO> effects = new List<IEffectDTO>();

            ArrayNode effectsArray = PListParseHelper.GetArrayNode(filterNode, "EffectsArray");

            // The effect list comes from the filter info for this layer type and raw flag, not
            // from the node. Stored effects that are not in this list are ignored, and listed
            // effects missing from the node keep their defaults. Each item must be an EffectDTO or
            // the cast throws.
            foreach (EffectDTO item in filterInfo.GetEffects(layer.LayerType, layer.IsRaw).Cast<EffectDTO>().ToList())
            {
                DictionaryNode parameterNode = null;
                // Locating the effect entry is document-specific; the raw-specific flag of the
                // filter is passed along.
                DictionaryNode effectNode = deserializeSpecific.GetEffectsListNode(effectsArray, item.EffectName, filterInfo.IsRawSpecificFilter());

                if (effectNode != null)
                {
                    DictionaryNode parametersNode = PListParseHelper.GetDictionaryNode(effectNode, "Parameters");

                    // parameterNode stays null when the effect or its "Parameters" dictionary is
                    // absent, and ParseEffect then returns defaults.
                    parameterNode = PListParseHelper.GetDictionaryNode(parametersNode, item.ParamName);
                }

                IEffectDTO effect = ParseEffect(deserializeSpecific, item, parameterNode, layer);

                effects.Add(effect);
            }

            // Child filter infos are parsed recursively through ParseDefaultFilter, so nesting can
            // go as deep as the info tree.
            filter.SubFilters = ParseSubFilters(deserializeSpecific, filterInfo.Child, filterNode, layer);

            filter.Effects = effects;

            // A missing or non-GUID "Identifier" leaves the filter's history state unchanged.
            if (Guid.TryParse(PListParseHelper.GetValueStringNode(filterNode, "Identifier"), out Guid identifierGuid))
            {
                filter.SetStateFromHistory(identifierGuid);
            }

            return filter;
        }

        /// <summary>
        /// Парсинг сабфильтра.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="subFilters">Сабфильтры.</param>
        /// <param name="nodeFilter"><see cref="DictionaryNode"/> - Сериализованый фильтр.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <returns>Фильтр.</returns>
        private IExtendedReadOnlyCollection<IFilterDTO> ParseSubFilters<T>(IDeserializeSpecific<T> deserializeSpecific, List<AdjustmentLayerInfo> subFilters, DictionaryNode nodeFilter, ILayer layer)
            where T : IImageDocument
        {
            List<IFilterDTO> filters = new List<IFilterDTO>();

            ArrayNode filtersArray = PListParseHelper.GetArrayNode(nodeFilter, "SubLayersStates");

            // Returns null rather than an empty collection when there are no child infos or no
            // stored sub-layers; SetLayerDevelopParameters checks for that null.
            if (subFilters == null || filtersArray == null || filtersArray.Count == 0)
            {
                return null;
            }

            // Output follows the order of the child infos, not the stored order; each child is
            // found by matching "LayerIdentifier" to the info's Identifier.
            foreach (AdjustmentLayerInfo subFilterInfo in subFilters)
            {
                // A child with no stored entry gets a null node, and ParseDefaultFilter still
                // builds it from defaults, since ParseDefaultFilter never returns null.
                DictionaryNode filter = PListParseHelper.SelectNodeFromArray(filtersArray, "LayerIdentifier", subFilterInfo.Identifier);

                filters.AddIfNotNull(ParseDefaultFilter(deserializeSpecific, subFilterInfo, filter, layer));
            }

            return filters.ToExtendedReadOnly();
        }

        /// <summary>
        /// Установка значений фильтра.
        /// </summary>
        /// <param name="filterNode"><see cref="DictionaryNode"/> - Сериализованый фильтр.</param>
        /// <param name="filter"><see cref="FilterDTO"/> - Фильтр, значения которого установлены.</param>
        private void SetFilterValues(DictionaryNode filterNode, FilterDTO filter)
        {
            // A null node yields no keys, so every field keeps its constructor value.
            foreach (KeyValuePair<string, PNode> item in filterNode.OrEmptyIfNull())
            {
                switch (item.Key)
                {
                    case "Name":
                        if ((item.Value as StringNode).Value != filter.Name)
                        {
                            continue;
                        }

                        break;

                    // Maps the stored boolean onto LayerEnabledEnum, assigning only when the value
                    // differs from the current one.
                    case "Enabled":
                        bool isEnable = (item.Value as BooleanNode).Value;

                        if (isEnable && filter.LayerEnabled != LayerEnabledEnum.True)
                        {
                            filter.LayerEnabled = LayerEnabledEnum.True;
                        }

                        if (!isEnable && filter.LayerEnabled != LayerEnabledEnum.False)
                        {
                            filter.LayerEnabled = LayerEnabledEnum.False;
                        }

                        break;

                    case "Hidden":
                        // The hidden flag set here later keeps this filter out of workspace
                        // matching in ParseFiltersGroup.
                        bool isHidden = (item.Value as BooleanNode).Value;

                        filter.SetIsHiddenFilter(isHidden);

                        break;

                    // The stored "Amount" of a filter is its opacity, unlike the group's
                    // "EffectsAmount".
                    case "Amount":
                        // Each key's node must be of the type cast here; a node of another type
                        // gives null and accessing Value then throws.
                        double opacity = (item.Value as RealNode).Value;

                        filter.Opacity = opacity;

                        break;

                    case "BlendModeIdentifier":
                        // A blend mode name that does not parse keeps the filter's existing blend
                        // mode.
                        MiplBlendMode? blendModeIdentifier = MiplBlendMode.TryParse((item.Value as StringNode).Value);

                        if (blendModeIdentifier == null)
                        {
                            continue;
                        }

                        filter.BlendMode = blendModeIdentifier.Value;

                        break;

                    case "BlendModeModified":
                        bool isBlendModifyed = (item.Value as BooleanNode).Value;

                        filter.IsBlendModeChanged = isBlendModifyed;

                        break;
                }
            }
        }

        /// <summary>
        /// Парсинг эффектов.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="effectDTO"><see cref="IEffectDTO"/> - Эффект.</param>
        /// <param name="parameterNode"><see cref="DictionaryNode"/> - Ноды параметра.</param>
        /// <param name="layer"><see cref="ILayer"/> - Контекст слоя.</param>
        /// <returns>Эффект.</returns>
        private IEffectDTO ParseEffect<T>(IDeserializeSpecific<T> deserializeSpecific, EffectDTO effectDTO, DictionaryNode parameterNode, ILayer layer)
            where T : IImageDocument
        {
            // Temperature and Tint on a raw layer of type Layer are wrapped as
            // NormalizedEffectDTO; every other effect is a plain clone, so the shared defaults
            // from filterInfo are not changed.
            EffectDTO effect = layer.IsRaw &&
                               layer.LayerType == LayerTypeEnum.Layer &&
                               (effectDTO.ParamName == "Temperature" || effectDTO.ParamName == "Tint") ? new NormalizedEffectDTO((EffectDTO)effectDTO.Clone()) : (EffectDTO)effectDTO.Clone();

            OptionalDataTypes dataType = effect.OptionalDataType;
            if (parameterNode != null)
            {
                // With no parameter node, dataType keeps the default, so the check below passes.
                dataType = (OptionalDataTypes)PListParseHelper.GetValueLongNode(parameterNode, "OptionalDataType");
            }

            // Тип полезной нагрузки в узле не соответсвтует тому что в дефолтных значениях.
            if (dataType != effect.OptionalDataType)
            {
                return effect;
            }

            // Converted value is set before SetNormalizeValue, which may replace it for
            // Temperature and Tint.
            effect.Value = ParseValue(parameterNode, effectDTO);

            SetNormalizeValue(effect, parameterNode);

            // Falls back to the default's optional data when nothing usable is stored.
            effect.OptionalData = ParseOptionalData(deserializeSpecific, effect.OptionalDataType, parameterNode, effectDTO.OptionalData);

            effect.OptionalDataInfo = ParseOptionalDataInfo(effect.OptionalDataType, parameterNode);

            // Converters are taken from the default effect, which is also the object ParseValue
            // used.
            effect.ConverterToMipl = effectDTO.ConverterToMipl;

            effect.ConverterToModel = effectDTO.ConverterToModel;

            return effect;
        }

        /// <summary>
        /// Установка нормализованное значение.
        /// </summary>
        /// <param name="effectDto">Эффект.</param>
        /// <param name="parameterNode"><see cref="DictionaryNode"/> - Ноды параметра.</param>
        private void SetNormalizeValue(EffectDTO effectDto, DictionaryNode parameterNode)
        {
            // For normalized effects the stored normalized number goes into NormalizedValue, and
            // Value keeps the converted result from ParseValue.
            if (effectDto is NormalizedEffectDTO normalizedEffect)
            {
                normalizedEffect.NormalizedValue = ParseNormalizedValue(parameterNode, new NormalizedEffectDTO(normalizedEffect));
                return;
            }

            // Temperature and Tint that were not wrapped (non-raw layer or other layer type) take
            // the normalized number as Value unless it is NaN. For example, a node with
            // NormalizedValue 0.3 makes Value 0.3, and a node with neither key makes Value 0.
            if (effectDto.ParamName == "Temperature" || effectDto.ParamName == "Tint")
            {
                double effectValue = ParseNormalizedValue(parameterNode, new NormalizedEffectDTO(effectDto));
                if (!double.IsNaN(effectValue))
                {
                    effectDto.Value = effectValue;
                }
            }
        }

        private double ParseNormalizedValue(DictionaryNode parameterNode, NormalizedEffectDTO effectDTO)
        {
            // NaN marks "no data" and tells SetNormalizeValue to keep the converted value.
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return double.NaN;
            }

            // Prefers "NormalizedValue", falls back to "Value", and returns 0 when neither exists.
            double? value = PListParseHelper.GetValue(parameterNode, "NormalizedValue");

            value ??= PListParseHelper.GetValue(parameterNode, "Value");

            return value.GetValueOrDefault();
        }

        /// <summary>
        /// Парсинг значений.
        /// </summary>
        /// <param name="parameterNode"><see cref="DictionaryNode"/> - Ноды параметра.</param>
        /// <param name="effectDTO"><see cref="EffectDTO"/> - Эффект.</param>
        /// <returns>Значение.</returns>
        private double ParseValue(DictionaryNode parameterNode, EffectDTO effectDTO)
        {
            // Without a node or a converter, the default value is used unchanged.
            if (parameterNode == null || effectDTO.ConverterToModel == null)
            {
                return effectDTO.Default;
            }

            // The stored real is narrowed to float before conversion, so precision beyond float is
            // lost.
            double value = PListParseHelper.GetValueRealNode(parameterNode, "Value");

            value = effectDTO.ConverterToModel((float)value, effectDTO);

            return value;
        }

        private string ParseOptionalDataInfo(OptionalDataTypes optionalDataType, DictionaryNode parameterNode)
        {
            if (parameterNode == null)
            {
                return null;
            }

            // Only StatelessOptionalDataPathOrig carries an original file name, read from the
            // "OptionalData" dictionary; all other types give null.
            if (optionalDataType == OptionalDataTypes.StatelessOptionalDataPathOrig)
            {
                DictionaryNode optionalDataNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");

                if (optionalDataNode != null)
                {
                    return PListParseHelper.GetValueStringNode(optionalDataNode, "MPParameterOptionalDataOrigFileNameKey");
                }
            }

            return null;
        }

        private string DeserializeStringParameterFromDictNode(DictionaryNode parameterNode)
        {
            // A cached file name takes priority and resolves to a full resource path; otherwise
            // the path key is resolved through the cache manager; otherwise null.
            DictionaryNode optionalDataNode = PListParseHelper.GetDictionaryNode(parameterNode, "OptionalData");

            if (optionalDataNode != null)
            {
                string fileName = PListParseHelper.GetValueStringNode(optionalDataNode, "MPCachedFileNameOptionalDataKey");

                if (!string.IsNullOrEmpty(fileName))
                {
                    return _cacheManager.GetFullPathToResource(fileName);
                }

                fileName = PListParseHelper.GetValueStringNode(optionalDataNode, "MPParameterOptionalDataPathKey");

                if (!string.IsNullOrEmpty(fileName))
                {
                    return _cacheManager.GetPathFileByKey(fileName);
                }
            }

            return null;
        }

        private string DeserializeStringParameterFromStringNode<T>(IDeserializeSpecific<T> deserializeSpecific, DictionaryNode parameterNode)
            where T : IImageDocument
        {
            // A plain string "OptionalData" is resolved by document-specific logic using the cache
            // manager.
            string fileName = PListParseHelper.GetValueStringNode(parameterNode, "OptionalData");

            if (!string.IsNullOrEmpty(fileName))
            {
                return deserializeSpecific.DeserializeEffectOptionalData(_cacheManager, fileName);
            }

            return null;
        }

        /// <summary>
        /// Парсинг полезной нагрузки эффекта.
        /// </summary>
        /// <typeparam name="T">Тип изображения.</typeparam>
        /// <param name="deserializeSpecific"><see cref="IDeserializeSpecific{T}"/> - Сериализация определенная для типа документа.</param>
        /// <param name="optionalDataType">Тип полезной нагрузки.</param>
        /// <param name="parameterNode"><see cref="DictionaryNode"/> - Ноды параметра.</param>
        /// <param name="miplOptionalData">Тип полезной нагрузки.</param>
        /// <returns>Полезная нагрузка.</returns>
        private object ParseOptionalData<T>(IDeserializeSpecific<T> deserializeSpecific, OptionalDataTypes optionalDataType, DictionaryNode parameterNode, object miplOptionalData)
            where T : IImageDocument
        {
            // No parameter node means the default optional data is kept.
            if (parameterNode == null)
            {
                return miplOptionalData;
            }

            switch (optionalDataType)
            {
                case OptionalDataTypes.ChannelMixMatrix:
                    // A channel mix matrix is stored as an array of reals; if the array is
                    // missing, the default is returned.
                    ArrayNode optionalDataArray = PListParseHelper.GetArrayNode(parameterNode, "OptionalData");

                    if (optionalDataArray != null)
                    {
                        return PListParseHelper.GetListRealNode(optionalDataArray, "OptionalData");
                    }

                    break;
                case OptionalDataTypes.StatelessOptionalDataPath:
                case OptionalDataTypes.StatelessOptionalDataPathOrig:
                    string fileName = string.Empty;

                    // The node shape decides the reader: a string value or a dictionary with
                    // file-name keys.
                    if (PListParseHelper.CheckDictionaryNodeIsStringNode(parameterNode, "OptionalData"))
                    {
                        fileName = DeserializeStringParameterFromStringNode(deserializeSpecific, parameterNode);
                    }
                    else
                    {
                        fileName = DeserializeStringParameterFromDictNode(parameterNode);
                    }

                    // When neither reader finds a file name, the default optional data is kept.
                    if (fileName != null)
                    {
                        return fileName;
                    }

                    break;
            }

            return miplOptionalData;
        }

        /// <summary>
        /// Устанавливает DevelopParameters контейнером для хранения параметров эффектов. DevelopParameters необходимы для корректной логики обработки изображений.
        /// </summary>
        /// <param name="layer">Слой</param>
        /// <param name="filtersGroup">Группа фильтров.</param>
        private void SetLayerDevelopParameters(ILayer layer, IFiltersGroupDTO filtersGroup)
        {
            // Only sub-filters of the basic adjustment filter are searched for lens-correction
            // effects.
            IFilterDTO basicAdjusmentFilter = filtersGroup.Filters?.FirstOrDefault(x => x.FilterType == FilterType.FilterBasicAdj);
            IEffectDTO autoLensCorrectionOn = null;
            IEffectDTO chromaticAberrationOn = null;
            IEffectDTO defringeOn = null;
            if (basicAdjusmentFilter != null && basicAdjusmentFilter.SubFilters != null)
            {
                // Each pass overwrites all three lookups. The loop stops at the first sub-filter
                // holding all three; otherwise the values left come from the last sub-filter, even
                // if an earlier one had them.
                foreach (IFilterDTO subFilter in basicAdjusmentFilter.SubFilters)
                {
                    autoLensCorrectionOn = subFilter.Effects.FirstOrDefault(y => y.ParamName == "AutoLensCorrectionOn");
                    chromaticAberrationOn = subFilter.Effects.FirstOrDefault(y => y.ParamName == "ChromaticAberrationOn");
                    defringeOn = subFilter.Effects.FirstOrDefault(y => y.ParamName == "DefringeOn");

                    if (autoLensCorrectionOn != null && chromaticAberrationOn != null && defringeOn != null)
                    {
                        break; // Values found, no need to continue looking
                    }
                }

                if (autoLensCorrectionOn != null)
                {
                    // The effect's Value is copied straight into DevelopParameters; effects not
                    // found leave those parameters unchanged.
                    layer.DevelopParameters.FixLensDistortion = autoLensCorrectionOn.Value;
                }

                if (chromaticAberrationOn != null)
                {
                    layer.DevelopParameters.RemoveChromaticAberration = chromaticAberrationOn.Value;
                }

                if (defringeOn != null)
                {
                    layer.DevelopParameters.Defringe = defringeOn.Value;
                }
            }
        }
    }
}
