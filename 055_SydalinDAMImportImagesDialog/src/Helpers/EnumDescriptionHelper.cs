/*
 * Turns every value of an enum type into a pair of the value and its translated description. The
 * pairs come back as an observable collection that a view can bind a picker to.
 */
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using Sydalin.DAM.Infrastructure.Enums;
using Sydalin.DAM.Infrastructure.Enums.Import;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Sydalin.DAM.ImportImagesDialog.Helpers
{
    public class EnumDescriptionHelper<TEnum>
        where TEnum : struct
    {
        public static ObservableCollection<KeyValuePair<TEnum, string>> ToObservable()
        {
            var list = new List<KeyValuePair<TEnum, string>>();

            foreach (var value in EnumHelper<TEnum>.GetValues())
            {
                // The key stays the raw enum value for binding, and only the display text goes
                // through description lookup and translation.
                var keyValuePair = KeyValuePair.Create(value, value.GetDescription().Translate());
                list.Add(keyValuePair);
            }

            return new ObservableCollection<KeyValuePair<TEnum, string>>(list);
        }
    }
}
