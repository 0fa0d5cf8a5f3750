/*
 * Two export outcomes, 0 and 1. The later names are aliases of them.
 */
namespace Common.Infrastructure.Enums
{
    public enum ExportResultEnum
    {
        Ok,
        CancelledByUser,
        Success = Ok,
        Exported = Ok,
        Cancelled = CancelledByUser,
    }
}
