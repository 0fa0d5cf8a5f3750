/*
 * Orders category names so three fixed categories come first in list order, then every other name
 * alphabetically ignoring case.
 */
using System.Collections.Generic;

namespace Common.Core.Storages.Files
{
    public class ResourceCategoryComparer : IComparer<string>
    {
        private static readonly List<string> CategoryOrder = new List<string> { "Custom", "Purchased Skies", "Included in Plan" };
        
        public int Compare(string x, string y)
        {
            var indexX = CategoryOrder.IndexOf(x);
            var indexY = CategoryOrder.IndexOf(y);

            // When both names are known, list position decides: "Custom" (0) sorts before
            // "Included in Plan" (2).
            if (indexX != -1 && indexY != -1)
                return indexX.CompareTo(indexY);
            // A known category always precedes an unknown one, whichever argument it is.
            if (indexX != -1)
                return -1;
            if (indexY != -1)
                return 1;

            return string.Compare(x, y, System.StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
