using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.ImageProcessing.Layers
{
    /// <summary>
    /// The kind of a layer and whether it holds raw data; two infos are equal when both values are.
    /// </summary>
    public readonly struct LayerInfo : IEquatable<LayerInfo>
    {
        public LayerInfo(LayerTypeEnum layerType, bool isRaw)
        {
            LayerType = layerType;
            IsRaw = isRaw;
        }

        public LayerTypeEnum LayerType { get; }

        public bool IsRaw { get; }

        public bool Equals(LayerInfo other) => LayerType == other.LayerType && IsRaw == other.IsRaw;

        public override bool Equals(object obj) => obj is LayerInfo other && Equals(other);

        public override int GetHashCode() => HashCode.Combine(LayerType, IsRaw);

        public static bool operator ==(LayerInfo left, LayerInfo right) => left.Equals(right);

        public static bool operator !=(LayerInfo left, LayerInfo right) => !left.Equals(right);
    }
}
