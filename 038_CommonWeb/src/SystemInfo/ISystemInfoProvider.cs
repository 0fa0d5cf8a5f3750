/*
 * Asynchronously reads named properties of a Win32 class into a list of dictionaries;
 * HardwareHelper scores only the first.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Common.Web.SystemInfo
{
    public interface ISystemInfoProvider
    {
        Task<List<Dictionary<string, string>>> GetWin32InfoAsync(string className, string[] properties);
    }
}
