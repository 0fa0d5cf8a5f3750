using System;

namespace Common.Infrastructure
{
    /// <summary>
    /// Size with double precision
    /// </summary>
    public struct DoubleSize: IEquatable<DoubleSize>
    {
        /// <summary>
        /// Width
        /// </summary>
        public double Width { get; set; }

        /// <summary>
        /// Height
        /// </summary>
        public double Height { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public DoubleSize(double width, double height)
        {
            this.Width = width;
            this.Height = height;
        }

        /// <summary>
        /// Equality method
        /// </summary>
        /// <param name="left">First size</param>
        /// <param name="right">Second size</param>
        /// <returns>true if sizes are equal</returns>
        public static bool Equals(DoubleSize left, DoubleSize right)
        {
            // Uses double.Equals rather than ==, so two NaN widths or heights compare equal and
            // the equality stays consistent with GetHashCode.
            return left.Width.Equals(right.Width) && left.Height.Equals(right.Height);
        }

        /// <summary>
        /// Returns true if size is equal with other
        /// </summary>
        /// <param name="other">Other size</param>
        /// <returns>True or false</returns>
        public override bool Equals(object other)
        {
            if (other is DoubleSize size)
            {
                // Any other type, including a boxed value of a different struct, falls through to
                // false.
                return Equals(this, size);
            }

            return false;
        }

        /// <summary>
        /// Returns true if size is equal with other
        /// </summary>
        /// <param name="other">Other size</param>
        /// <returns>True or false</returns>
        public bool Equals(DoubleSize other)
        {
            return Equals(this, other);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // XOR makes swapped dimensions collide: (3, 5) and (5, 3) hash alike, and any
                // square size hashes to 0. Equal sizes still always hash equal.
                return Width.GetHashCode() ^ Height.GetHashCode();
            }
        }

        public static bool operator ==(DoubleSize left, DoubleSize right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(DoubleSize left, DoubleSize right)
        {
            // Defined through == so the two operators can never disagree.
            return !(left == right);
        }

    }
}
