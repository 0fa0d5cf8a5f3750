using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceId;

namespace Common.Web.Helpers.Hardware
{
    /// <summary>
    /// Concatenates component values with no separator, so boundaries between components are not
    /// recoverable from the result.
    /// </summary>
    internal class JoinFormatter : IDeviceIdFormatter
    {
        public string GetDeviceId(IEnumerable<IDeviceIdComponent> components)
        {
            var result = string.Join("", components.Select(x => x.GetValue()));

            Encoding.UTF8.GetBytes(result);

            return result;
        }
    }
}
