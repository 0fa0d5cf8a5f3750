using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    /// <summary>
    /// Reads one variant (normal, raw or image) of a filter's effect parameters from its node of the
    /// effects info plist. The variant's keys carry a suffix: "Effects", "EffectsRAW", "EffectsIMG"
    /// and "ExpandedData", "ExpandedDataRAW", "ExpandedDataIMG". Each effect has an "Identifier"
    /// and a "Parameters" array; a parameter has "ParamName" and optionally "Name", "Min", "Max",
    /// "Default", "Hidden", "NumberFormat", "Type" (an EffectType name) and "OptionalDataType".
    /// </summary>
    public class EffectParserModel
    {
        public EffectParserModel(DictionaryNode layerNode, FilterType filterType, EffectInfoTypeEnum infoType, IEffectParameterFactory effectParameterFactory)
        {
            var suffix = infoType == EffectInfoTypeEnum.Raw ? "RAW" : infoType == EffectInfoTypeEnum.Img ? "IMG" : string.Empty;

            foreach (var effectNode in layerNode.GetArrayNode("Effects" + suffix)?.OfType<DictionaryNode>() ?? Enumerable.Empty<DictionaryNode>())
            {
                var effectName = effectNode.GetValueStringNode("Identifier");
                foreach (var parameterNode in effectNode.GetArrayNode("Parameters")?.OfType<DictionaryNode>() ?? Enumerable.Empty<DictionaryNode>())
                {
                    EffectDTOList.Add(CreateEffect(effectName, parameterNode));
                }
            }

            var expandedNode = layerNode.GetDictionaryNode("ExpandedData" + suffix);
            if (expandedNode != null)
            {
                ExpandedFilterData = expandedNode.ToDictionary(x => x.Key, x => GetValue(x.Value));
            }
        }

        public List<IEffectDTO> EffectDTOList { get; } = new List<IEffectDTO>();

        /// <summary>
        /// Extra values of the filter by key, or null when the variant has none.
        /// </summary>
        public object ExpandedFilterData { get; }

        private static EffectDTO CreateEffect(string effectName, DictionaryNode parameterNode)
        {
            var paramName = parameterNode.GetValueStringNode("ParamName");
            var defaultValue = parameterNode.GetValueRealNode("Default");
            return new EffectDTO(parameterNode.GetValueStringNode("NumberFormat") ?? "0", new EffectDependencies())
            {
                EffectName = effectName,
                ParamName = paramName,
                Name = parameterNode.GetValueStringNode("Name") ?? paramName,
                MinValue = parameterNode.GetValueRealNode("Min"),
                MaxValue = parameterNode.GetValueRealNode("Max"),
                Default = defaultValue,
                Value = defaultValue,
                IsHidden = parameterNode.GetValueBooleanNode("Hidden"),
                EffectType = Enum.TryParse(parameterNode.GetValueStringNode("Type"), out EffectType effectType) ? effectType : EffectType.Slider,
                OptionalDataType = Enum.TryParse(parameterNode.GetValueStringNode("OptionalDataType"), out OptionalDataTypes dataType) ? dataType : OptionalDataTypes.None,
                // The effects info gives one range, the engine's, so values pass to and from it as they are.
                ConverterToMipl = effect => (float)effect.Value,
                ConverterToModel = (miplValue, effect) => miplValue
            };
        }

        private static object GetValue(PNode node)
        {
            switch (node)
            {
                case StringNode stringNode:
                    return stringNode.Value;
                case RealNode realNode:
                    return realNode.Value;
                case IntegerNode integerNode:
                    return integerNode.Value;
                case BooleanNode booleanNode:
                    return booleanNode.Value;
                case ArrayNode arrayNode:
                    return arrayNode.Select(GetValue).ToList();
                case DictionaryNode dictionaryNode:
                    return dictionaryNode.ToDictionary(x => x.Key, x => GetValue(x.Value));
                default:
                    return null;
            }
        }
    }
}
