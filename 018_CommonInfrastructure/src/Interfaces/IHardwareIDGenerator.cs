/*
 * Produces a hardware identifier as a string.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IHardwareIDGenerator
    {
        string GetHardwareId();
    }
}
