/*
 * Asynchronously supplies, as Seconds, the wait before the next scheduled request.
 */
namespace Common.Infrastructure.Common.Web;

public interface ISchedulingRequest
{
    Task<Seconds> GetNextIntervalAsync();
}
