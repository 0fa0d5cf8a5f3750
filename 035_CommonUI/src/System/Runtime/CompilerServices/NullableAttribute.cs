namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue | AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed partial class NullableAttribute : Attribute
    {
        public readonly byte[] NullableFlags;

        /// <summary>Initializes a new instance of the <see cref="NullableAttribute"/> class.</summary>
        /// <param name="flag">Nullability flag</param>
        public NullableAttribute(byte flag)
        {
            // A single flag is wrapped in a one-element array so both constructors expose flags
            // the same way.
            NullableFlags = new[] { flag };
        }

        /// <summary>Initializes a new instance of the <see cref="NullableAttribute"/> class.</summary>
        /// <param name="flags">Nullability flags</param>
        public NullableAttribute(byte[] flags)
        {
            // The caller's array is stored by reference, not copied.
            NullableFlags = flags;
        }
    }
}
