/*
 * Holds extra data for each filter type in three static registries, one for normal, raw and image
 * data. AddFilterExpandedData fills them, and the first value registered for a filter and data
 * type is kept. Reads start from a document layer or from a layer type and raw flag, choose a
 * registry with fallbacks, and look up a string key. A stored value is only usable by the reads if
 * it is a Dictionary<string, object>; any other object is cast to null and yields null.
 */
using System.Collections.Generic;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;

using static Common.Core.Models.Filters.EffectInfoTypeEnum;

namespace Common.Core.Storages
{
    public static class FilterExpandedCollection
    {
        /// <summary>
        /// One registry for each data type other than None; the keys are filter types and the
        /// values are opaque objects.
        /// </summary>
        private static readonly Dictionary<FilterType, object> _data = new Dictionary<FilterType, object>();
        private static readonly Dictionary<FilterType, object> _dataRaw = new Dictionary<FilterType, object>();
        private static readonly Dictionary<FilterType, object> _dataImg = new Dictionary<FilterType, object>();

        /// <summary>
        /// Добавляет данные для фильтра
        /// </summary>
        /// <param name="filterType">Тип фильтра</param>
        /// <param name="data">Данные</param>
        /// <param name="dataType">Тип данных</param>
        /// <returns></returns>
        public static void AddFilterExpandedData(FilterType filterType, object data, Models.Filters.EffectInfoTypeEnum dataType)
        {
            // A later add for a filter type that is already present is silently ignored. None and
            // unlisted values store nothing.
            switch (dataType)
            {
                case None:
                    break;
                case Normal:
                    if (!_data.ContainsKey(filterType))
                        _data.Add(filterType, data);
                    break;
                case Raw:
                    if (!_dataRaw.ContainsKey(filterType))
                        _dataRaw.Add(filterType, data);
                    break;
                case Img:
                    if (!_dataImg.ContainsKey(filterType))
                        _dataImg.Add(filterType, data);
                    break;
                default:
                    break;
            }

        }
        /// <summary>
        /// Возвращает данные по ключу для слоя
        /// </summary>
        /// <param name="document">Документ</param>
        /// <param name="layerId">ID слоя</param>
        /// <param name="filterType">Тип фильтра</param>
        /// <param name="key">Ключ</param>
        public static object GetFilterExpandedData(IImageDocument document, uint layerId, FilterType filterType, string key)
        {
            // A null document, a null layer list or an unknown layer ID all return null.
            var layer = document?.Layers?.Find(x => x.ID == layerId);
            if (layer == null)
                return null;
            return GetFilterExpandedData(layer.LayerType, layer.IsRaw, filterType, key);
        }

        /// <summary>
        /// Возвращает данные по ключу для типа слоя
        /// </summary>
        /// <param name="layerType">Тип слоя</param>
        /// <param name="filterType">Тип фильтра</param>
        /// <param name="key">Ключ</param>
        public static object GetFilterExpandedData(LayerTypeEnum layerType, bool isRaw, FilterType filterType, string key)
        {
            // For the "Presets" key, the Presets filter reads the data stored for CommonRaw.
            var filterTypeForGetData = GetFilterTypeForExpandedData(key, filterType);

            var dictionary = GetFilterExpandedData(filterTypeForGetData, Normal) as Dictionary<string, object>; 
            var dictionaryRaw = GetFilterExpandedData(filterTypeForGetData, Raw) as Dictionary<string, object>; 
            var dictionaryImg = GetFilterExpandedData(filterTypeForGetData, Img) as Dictionary<string, object>; 

            // A layer of type Layer reads only the normal registry. Any other layer type reads raw
            // data first if it is raw, then image data, then normal data. Example: a raw layer of
            // another type, for a filter that has only normal data, gets the normal dictionary.
            var dictionaryForRequest = layerType == LayerTypeEnum.Layer
                ? dictionary
                : (isRaw ? dictionaryRaw ?? dictionaryImg ?? dictionary : dictionaryImg ?? dictionary);

            object resultData = null;

            // A missing dictionary or a missing key leaves resultData null.
            dictionaryForRequest?.TryGetValue(key, out resultData);
            return resultData;
        }

        /// <summary>
        /// Возвращает типа фильтра для получения данных. Переопределяет тип FilterType.Presets
        /// </summary>
        /// <param name="key">Ключ данных</param>
        /// <param name="filterType">Тип фильтра</param>
        private static FilterType GetFilterTypeForExpandedData(string key, FilterType filterType)
        {
            // The filter type is swapped only when the key is "Presets" and the filter is Presets;
            // every other pair passes through unchanged.
            if (key != "Presets")
                return filterType;
            return filterType == FilterType.Presets ? FilterType.CommonRaw : filterType;
        }

        /// <summary>
        /// Возвращает данные фильтра по типу данных
        /// </summary>
        /// <param name="filterType">Тип фильтра</param>
        /// <param name="dataType">Тип данных</param>
        private static object GetFilterExpandedData(FilterType filterType, Models.Filters.EffectInfoTypeEnum dataType)
        {
            // A private overload, told apart from the public ones by its parameter types; it
            // returns null for None, for unlisted data types and for absent entries.
            object data = null;

            switch (dataType)
            {
                case Normal:
                    if (_data.ContainsKey(filterType)) data = _data[filterType];
                    break;
                case Raw:
                    if (_dataRaw.ContainsKey(filterType)) data = _dataRaw[filterType];
                    break;
                case Img:
                    if (_dataImg.ContainsKey(filterType)) data = _dataImg[filterType];
                    break;
                case None:
                default:
                    break;
            }

            return data;
        }
    }
}
