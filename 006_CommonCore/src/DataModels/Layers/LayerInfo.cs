/*
 * Immutable value that pairs a layer type with a raw flag and compares by value on both fields.
 * Equals, the == and != operators and GetHashCode agree with each other, so the struct can serve
 * as a dictionary or set key.
 */
namespace Common.Core.DataModels.Layers
{
    using System;
    using System.Diagnostics;

    using Infrastructure.Enums;

    [DebuggerDisplay("LayerType = {LayerType}, IsRAw = {IsRaw}")]
    public readonly struct LayerInfo : IEquatable<LayerInfo>
    {
        public LayerTypeEnum LayerType { get; }

        public bool IsRaw { get; }

        public LayerInfo(LayerTypeEnum layerType, bool isRaw)
        {
            this.LayerType = layerType;
            this.IsRaw = isRaw;
        }

        public override bool Equals(object? obj) => obj is LayerInfo info && this.Equals(info);

        public override int GetHashCode()
        {
            var hashCodeLayerType = this.LayerType.GetHashCode();
            var hashCodeIsRaw = this.IsRaw.GetHashCode();

            // Multiplication binds tighter than XOR: a LayerType hash of 2 with IsRaw true (bool
            // hash 1) gives 6 ^ 7 = 1.
            return hashCodeLayerType * 3 ^ hashCodeIsRaw * 7;
        }

        public static bool operator ==(LayerInfo left, LayerInfo right) => left.Equals(right);

        public static bool operator !=(LayerInfo left, LayerInfo right) => !(left == right);

        public bool Equals(LayerInfo other)
        {
            return this.IsRaw == other.IsRaw
                   && this.LayerType == other.LayerType;
        }
    }
}
