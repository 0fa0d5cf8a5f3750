using System;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    public static class FilterTypeExtensions
    {
        /// <summary>
        /// Keys are enum descriptions; ToDictionary throws at type load if two values share a
        /// description.
        /// </summary>
        private static readonly Dictionary<string, FilterType> FilterNames = Enum.GetValues(
                                        typeof(FilterType)).Cast<FilterType>()
                                        .ToDictionary(x => x.GetDescription(), y => y);                                        

        /// <summary>
        /// Преобразует строку в тип фильтра. В случае если преобразование не возможно возвращает FilterType.NotDefined
        /// </summary>
        /// <param name="value">Строка</param>
        /// <returns>Тип фильтра</returns>
        public static FilterType ToFilterType(this string value)
        {
            // The match is exact and case-sensitive. A null value throws instead of returning
            // NotDefined.
            return FilterNames.TryGetValue(value, out var filterType) ? filterType : FilterType.NotDefined;
        }
    }
}
