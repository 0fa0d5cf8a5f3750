/*
 * Holds a category's name, hidden flag and adjustment layers, fixed at construction; the list kept
 * is the caller's own instance, so its later changes show here.
 */
using System.Collections.Generic;

namespace Common.Core.DataModels
{
    public class CategoryInfo
    {
        public string Name { get; }

        public bool IsHidden { get; }

        public List<AdjustmentLayerInfo> AdjustmentLayersInfo { get; }

        public CategoryInfo(string name, bool isHidden, List<AdjustmentLayerInfo> _adjustmentLayersInfo)
        {
            Name = name;
            IsHidden = isHidden;
            AdjustmentLayersInfo = _adjustmentLayersInfo;
        }
    }
}
