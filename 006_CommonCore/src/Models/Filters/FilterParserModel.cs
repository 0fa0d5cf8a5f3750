/*
 * Parses one layer node three times through EffectParserModel, once each for the Normal, Raw and
 * Img info types. It exposes each pass's DTO list and expanded filter data as properties that are
 * set only in the constructor.
 */
using System.Collections.Generic;

using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using PListNet.Nodes;

namespace Common.Core.Models.Filters
{
    public class FilterParserModel
    {
        /// <summary>
        /// Read only inside the constructor.
        /// </summary>
        private FilterType _filterType;

        public List<IEffectDTO> EffectDTOList { get; private set; }
        public List<IEffectDTO> EffectRawDTOList { get; private set; }
        public List<IEffectDTO> EffectImgDTOList { get; private set; }
        /// <summary>
        /// Untyped. EffectsInfoParser passes each non-null value to FilterExpandedCollection under
        /// the matching info type.
        /// </summary>
        public object ExpandedFilterData { get; private set; }
        public object ExpandedFilterDataRaw { get; private set; }
        public object ExpandedFilterDataImg { get; private set; }

        public FilterParserModel(DictionaryNode layerNode, FilterType filterType, IEffectParameterFactory effectParameterFactory)
        {
            _filterType = filterType;

            EffectParserModel effectParserInfo = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Normal, effectParameterFactory);

            EffectDTOList = effectParserInfo.EffectDTOList;
            ExpandedFilterData = effectParserInfo.ExpandedFilterData;

            EffectParserModel effectRawParserInfo = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Raw, effectParameterFactory);

            EffectRawDTOList = effectRawParserInfo.EffectDTOList;
            ExpandedFilterDataRaw = effectRawParserInfo.ExpandedFilterData;

            EffectParserModel effectImgParserInfo = new EffectParserModel(layerNode, _filterType, EffectInfoTypeEnum.Img, effectParameterFactory);

            EffectImgDTOList = effectImgParserInfo.EffectDTOList;
            ExpandedFilterDataImg = effectImgParserInfo.ExpandedFilterData;
        }
    }
}
