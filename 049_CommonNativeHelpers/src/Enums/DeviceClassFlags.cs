/*
 * Device class codes, each given an explicit unsigned 32-bit value.
 */
namespace Common.Native.Helpers.Enums
{
    internal enum DeviceClassFlags : uint
    {
        CLASS_MONITOR = 0x6D6E7472,
        CLASS_PRINTER = 0x70727472,
        CLASS_SCANNER = 0x73636E72,
    }
}
