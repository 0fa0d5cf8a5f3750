/*
 * Hardware and OS queries that HardwareHelper implements. GetWindowsBuild, GetVideoDriverVersions,
 * GetCPUMark and GetHardwareConfiguration are public there but absent here, so callers holding
 * only this interface cannot reach them.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;

namespace Common.Web.Interfaces
{
    public interface IHardwareHelper
    {
        string GetUserHID();

        string GetHID(IHardwareIDGenerator generator);

        string GetHash(string activationCode, string email, IHardwareIDGenerator generator);

        string GetWindowsVersion();

        string GetDeviceModel();

        string GetProcessorsNames();

        string GetRam();

        string GetVideos();

        string GetCurrentResolution();

        string GeAllResolutions();

        Task<double> GetCPUMarkAsync();
    }
}
