/*
 * Hands out operation ids as 64-bit long values.
 */
namespace Common.Core.Interfaces {
    public interface IOperationIdGenerator {
        long GetId();
    }
}
