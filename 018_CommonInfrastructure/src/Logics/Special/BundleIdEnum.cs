/*
 * Maps bundle names to fixed numeric identifiers, with Unknown as zero.
 */
namespace Common.Infrastructure.Logics.Special
{
    public enum BundleIdEnum
    {
        Unknown = 0,
        Aurora = 111,
        Sydalin = 113,
        SydalinFlex= 119,
        Sydalin3cn = 121,
        Sydalin4 = 123,
        /// <summary>
        /// An alias of Sydalin, so converting 113 to text may give either name.
        /// </summary>
        Sydalin3 = Sydalin
    }
}
