/*
 * Queries hardware and OS details one string at a time. Derives identifiers and a hash from
 * hardware ID generators, a user token and an email. Measures a CPU score either synchronously or
 * asynchronously, and assembles the details into an IHardwareConfiguration.
 */
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    public interface IHardwareHelper
    {
        string GetUserHID();
        string GetHID(IHardwareIDGenerator generator);
        string GetHash(string userToken, string email, IHardwareIDGenerator generator);
        string GetWindowsVersion();
        string GetWindowsBuild();
        string GetDeviceModel();
        string GetProcessorsNames();
        string GetVideoDriverVersions();
        string GetRam();
        string GetVideos();
        string GetCurrentResolution();
        string GeAllResolutions();
        double GetCPUMark();

        Task<double> GetCPUMarkAsync();
        IHardwareConfiguration GetHardwareConfiguration();
    }
}
