/*
 * Wraps an image load level as an int, ordered Error 0, Thumbnail 1, Quarter 2, Full 3, so it can
 * be compared directly against those ints or built from a MiplWrapper load state.
 */
using System;
using Common.Core.Enums;
using MiplWrapper;

namespace Common.Core.DataModels
{
    public class ImageLoadState
    {
        public static readonly int Error = 0;
        public static readonly int Thumbnail = 1;
        public static readonly int Quarter = 2;
        public static readonly int Full = 3;

        public int Value { get; private set; }

        public ImageInfo ImageInfo { get; set; }

        /// <summary>
        /// Only Quarter and Full count; Error and Thumbnail do not.
        /// </summary>
        public bool IsValidInitialState => Value == Quarter || Value == Full;

        public bool Equals(ImageLoadState other)
        {
            return Value.Equals(other.Value);
        }

        public bool Equals(int other)
        {
            return Value.Equals(other);
        }

        /// <summary>
        /// Accepts either another state or a boxed int and compares Value in both cases; anything
        /// else, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            ImageLoadState other = obj as ImageLoadState;
            if (other != null)
            {
                return this.Equals(other);
            }
            if (obj is int)
            {
                return this.Equals((int)obj);
            }
            return false;
        }

        /// <summary>
        /// Hashes only Value, which matches what Equals compares.
        /// </summary>
        public override int GetHashCode()
        {
            return this.Value.GetHashCode();
        }

        /// <summary>
        /// A null state never equals an int, and the matching != operator returns true for it.
        /// </summary>
        public static bool operator ==(ImageLoadState a, int b)
        {
            return a != null && a.Equals(b);
        }

        public static bool operator !=(ImageLoadState a, int b)
        {
            return a == null || !a.Equals(b);
        }

        public static bool operator ==(int a, ImageLoadState b)
        {
            return b != null && b.Equals(a);
        }

        public static bool operator !=(int a, ImageLoadState b)
        {

            return b == null || !b.Equals(a);
        }
        
        /// <summary>
        /// Wraps the int as given in a new instance.
        /// </summary>
        public static explicit operator ImageLoadState(int other)
        {
            if (other < Error && other > Full)
            {
                throw new ArgumentOutOfRangeException();
            }
            
            return new ImageLoadState { Value = other };
        }

        /// <summary>
        /// Maps Error, Thumbnail and Quarter directly; every other enum value falls through to
        /// Full.
        /// </summary>
        public static implicit operator ImageLoadState(MiplImageLoadStateEnum state)
        {
            switch (state)
            {
                case MiplImageLoadStateEnum.Error:
                    return new ImageLoadState { Value = Error };
                case MiplImageLoadStateEnum.Thumbnail:
                    return new ImageLoadState { Value = Thumbnail };
                case MiplImageLoadStateEnum.Quarter:
                    return new ImageLoadState { Value = Quarter };
            }

            return new ImageLoadState { Value = Full };
        }
    }
}
