/*
 * Turns a filters group into a property-list dictionary for a preset, and copies texture files the
 * preset references into a "resources" folder under the user directory. Serialize resets the state
 * for each call (the target directory and the list of copied resources). It then writes each
 * filter that may be serialized, grouping its effects by effect name, writing only changed
 * parameters, and recursing through sub-filters. Each texture copy records a
 * source-to-relative-path pair; these pairs become the CachedResources dictionary and set
 * HasResources on the result. Because this state lives in fields, calls on one instance must not
 * overlap.
 */
using Common.Core.Containers.Models;
using Common.Core.DTO;
using Common.Core.Helpers.Files;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Presets;
using Common.Infrastructure;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;

namespace Common.Core.Models.Presets
{
    public class PresetSerializer : IPresetSerializer
    {
        private readonly IApplicationInfo _applicationInfo;

        /// <summary>
        /// Set at the start of each Serialize call; SaveTexture builds the resources folder path
        /// from it.
        /// </summary>
        private string _pathToUserDirectory;

        /// <summary>
        /// Holds pairs of (source path, "/resources/..." path) collected during the current
        /// Serialize call.
        /// </summary>
        private List<Tuple<string, string>> _listResources;

        public PresetSerializer(IApplicationInfo applicationInfo)
        {
            _applicationInfo = applicationInfo;
        }

        public SerializePresetResult Serialize(IFiltersGroupDTO preset, int priority, string pathToUserDirectory)
        {
            // These two fields must be reset before any filter is written, because SaveTexture
            // reads and appends to them.
            _pathToUserDirectory = pathToUserDirectory;
            _listResources = new List<Tuple<string, string>>();
            var filterList = new ArrayNode();

            preset.Filters.ToList().ForEach(filter =>
            {
                var dic = SerializeFilterByType(filter);
                if (dic != null)
                    filterList.Add(dic);
            });
            // CachedResources is built after the filter loop, so it contains every copy made for
            // this preset. The casts to IFiltersGroupMIPL throw if the group does not implement
            // that interface.
            return new SerializePresetResult(new DictionaryNode
            {
                {"CreationInfo", PListHelper.CreationInfo(_applicationInfo)},
                {"AdjustmentLayers", filterList},
                {"Name", new StringNode(preset.Name)},
                {"CachedResources", SerializeCachedResources()},
                {"group_identifier", new StringNode(((IFiltersGroupMIPL)preset).GroupIdentifier)},
                {"priority", new IntegerNode(priority)},
                { "uuid", new StringNode(((IFiltersGroupMIPL)preset).Uuid) },
            },
            _listResources.HasItems());
        }

        /// <summary>
        /// Hidden filters and negative colour converter filters are left out of the preset.
        /// Sub-filters skip this check.
        /// </summary>
        protected virtual bool CanSerialize(IFilterDTO filter)
        {
            return !filter.IsHidden &&
                   (filter.FilterType != FilterType.NegativeColorConverter);
        }

        private DictionaryNode SerializeCachedResources()
        {
            var dictionary = new DictionaryNode();
            // Keeps only the first mapping for each key; later pairs with the same key are
            // dropped.
            _listResources.ForEach(x => { if (!dictionary.ContainsKey(x.Item1)) dictionary.Add(x.Item1, new StringNode(x.Item2)); });
            return dictionary;
        }

        private DictionaryNode SerializeFilterByType(IFilterDTO filter)
        {
            // A null return tells Serialize to leave the filter out.
            if (!CanSerialize(filter)) return null;
            return SerializeFilterDefault(filter);
        }

        private DictionaryNode SerializeSubFilters(IFilterDTO filter)
        {
            // Returns null when there are no sub-filters, so no Sublayers key is written. An empty
            // collection gives an empty AdjustmentLayers array instead. Each sub-filter goes
            // through SerializeFilterDefault, which recurses into its own sub-filters.
            if (filter.SubFilters == null) return null;
            ArrayNode sublayers = new ArrayNode();
            foreach (IFilterDTO item in filter.SubFilters)
            {
                DictionaryNode layer = SerializeFilterDefault(item);
                sublayers.Add(layer);
            }

            return new DictionaryNode
            {
                {"AdjustmentLayers", sublayers}
            };
        }
        private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
        {
            var effects = new ArrayNode();
            // Grouping by EffectName merges several parameter entries of one effect into a single
            // Effects entry. Each effect must implement IEffectMIPL.
            filter.Effects.GroupBy(x=> ((IEffectMIPL)x).EffectName)
                .Select(o => SerializeEffects(o, filter.ID))
                .ToList()
                .ForEach(item => effects.Add(item));

            DictionaryNode sublayerDictionary = SerializeSubFilters(filter);
            // RawColor filters are saved under the ColorAdjustments identifier; the identifier
            // text is the enum's description.
            FilterType filterType = filter.FilterType == FilterType.RawColor ? FilterType.ColorAdjustments : filter.FilterType;

            var result = new DictionaryNode
            {
                {"BlendModeIdentifier", new StringNode(filter.BlendMode.ToString())},
                {"Effects", effects},
                {"Identifier", new StringNode(filterType.GetDescription())},
                {"Enabled", new BooleanNode(filter.LayerEnabled==LayerEnabledEnum.LayerMask_On)}
            };

            if (sublayerDictionary != null)
            {
                result.Add(new KeyValuePair<string, PNode>("Sublayers", sublayerDictionary));
            }

            return result;
        }

        private DictionaryNode SerializeEffects(IGrouping<string,IEffectDTO> effects, uint filterID)
        {
            // Two raw effect names are saved as their non-raw names; all other names pass through
            // unchanged.
            var effectName = effects.Key == "MIPLRawWhiteBalanceEffect" ? "MIPLWhiteBalanceEffect" : effects.Key;
            effectName = effectName == "MIPLRawDevelopCommonEffectID" ? "MIPLDevelopCommonEffectID" : effectName;
            return new DictionaryNode
            {
                {"Identifier", new StringNode(effectName)},
                {"Parameters", SerializeParameter(effects, filterID)}
            };
        }

        private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters, uint filterID)
        {
            DictionaryNode result = new DictionaryNode();
            foreach (IEffectDTO parameter in parameters)
            {
                // Unchanged parameters are skipped, so an effect with no changes still gets an
                // entry, with an empty Parameters dictionary.
                if (!IsEffectChanged(parameter)) continue;
                IEffectMIPL miplEffect = (IEffectMIPL)parameter;
                double value = 0;
                // Parameters marked non-linear for raw store the DTO's Value; all others store the
                // value read from the MIPL effect.
                if (parameter.IsNonLinearForRaw)
                {
                    value = parameter.Value;
                }
                else
                {
                    value = miplEffect.GetValue();
                }
                result.Add(parameter.ParamName, SerializeParamValue(value, parameter.OptionalDataType, miplEffect.OptionalData, parameter.OptionalDataInfo, filterID));
            }
            return result;
        }

        private bool IsEffectChanged(IEffectDTO param)
        {
            return ((EffectDTO)param).IsEffectChanged();
        }

        private DictionaryNode SerializeParamValue(double value, OptionalDataTypes optionalDataType, object optionalData, object optionalDataInfo, uint filterID)
        {
            DictionaryNode result;

            // Every case writes OptionalDataType as an int plus Value. NamedString adds a nested
            // name/path dictionary. Curve adds the texture path and also copies its thumbnail.
            // ArrayReal adds an array of reals. Any other type adds no OptionalData.
            switch (optionalDataType)
            {
                case OptionalDataTypes.NamedString:
                    result = new DictionaryNode
                    {
                        {"OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo, filterID)},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                case OptionalDataTypes.Curve:
                    result = new DictionaryNode
                    {
                        {"OptionalData", new StringNode(SaveTexture(optionalData, filterID, true))},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                case OptionalDataTypes.ArrayReal:
                    result = new DictionaryNode
                    {
                        {"OptionalData", GetArrayNodeFromArrayReal(optionalData)},
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
                default:
                    result = new DictionaryNode
                    {
                        {"OptionalDataType", new IntegerNode((int) optionalDataType)},
                        {"Value", new RealNode(value)}
                    };
                    break;
            }
            return result;
        }

        private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo, uint filterID)
        {
            // Info that is not a string gives an empty file name, and null data gives an empty
            // path without copying anything.
            string originalFileName = optionalDataInfo as string ?? string.Empty;
            string path = optionalData == null? string.Empty : SaveTexture(optionalData, filterID);
            return new DictionaryNode
            {
                {"MPParameterOptionalDataOrigFileNameKey", new StringNode(originalFileName)},
                {"MPParameterOptionalDataPathKey", new StringNode(path)}
            };
        }

        private string SaveTexture(object optionalData, uint filterID, bool isSaveTumb = false)
        {
            // Only non-empty string paths are copied; anything else yields an empty string.
            if (!(optionalData is string image)) return string.Empty;
            if (string.IsNullOrEmpty(image)) return string.Empty;
            var target = "resources";
            var pathToBinResources = System.IO.Path.Combine(_pathToUserDirectory, target);

            try
            {
                // A new GUID per call keeps copies of the same source from overwriting each other.
                // The source extension is kept, and the preview file uses the preview collection's
                // extension.
                var id = Guid.NewGuid();
                string fileName = $"{target}\\{id}{System.IO.Path.GetExtension(image)}";
                string filePreview = $"{target}\\{id}{FiltersPreviewCollection.FileExtension}";
                System.IO.Directory.CreateDirectory(pathToBinResources);
                string newImageFile = System.IO.Path.Combine(pathToBinResources, $"{id}{System.IO.Path.GetExtension(image)}");
                string newFilePreview = System.IO.Path.Combine(pathToBinResources, $"{id}{FiltersPreviewCollection.FileExtension}");
                System.IO.File.Copy(image, newImageFile);
                // Example: source "C:\t\a.png" with id g is recorded as ("C:\t\a.png",
                // "/resources/g.png").
                _listResources.Add(new Tuple<string, string>(image, $"/{fileName.Replace("\\", "/")}"));
                // Only the Curve case asks for the thumbnail, which is looked up through the
                // preview collection and copied next to the texture.
                if (isSaveTumb)
                {
                    var img = IOContainer.Instance.Resolve<FiltersPreviewCollection>().GetFileNameExpanded(image);
                    System.IO.File.Copy(img, newFilePreview);
                    _listResources.Add(new Tuple<string, string>(newFilePreview, $"/{filePreview.Replace("\\", "/")}"));
                }

                // Returns the source path; the recorded pair links it to the copied file. If any
                // step throws, the result is an empty string, and pairs added before the failure
                // remain in the list.
                return image;
            }
            catch
            {
                return string.Empty;
            }
        }

        private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
        {
            var result = new ArrayNode();

            // Only a List<float> is converted; any other value gives an empty array.
            switch (arrayReal)
            {
                case List<float> c:
                {
                    foreach (var item in c)
                    {
                        result.Add(new RealNode(item));
                    }
                    break;
                }
            }
            return result;
        }
    }
}
