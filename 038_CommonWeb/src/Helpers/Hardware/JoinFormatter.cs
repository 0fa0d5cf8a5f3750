/*
 * DeviceId formatter that joins component values with the given separator, in the order the
 * builder supplies them; the parameterless constructor, used by HardwareHelper.GetDeviceId, joins
 * them with no separator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DeviceId;

namespace Common.Web.Helpers.Hardware
{
    internal class JoinFormatter : IDeviceIdFormatter
    {
        private readonly string _separator;

        public JoinFormatter()
            : this(string.Empty)
        {
        }

        public JoinFormatter(string separator)
        {
            _separator = separator;
        }

        public string GetDeviceId(IEnumerable<IDeviceIdComponent> components)
        {
            var result = string.Join(_separator, components.Select(x => x.GetValue()));

            Encoding.UTF8.GetBytes(result);

            return result;
        }
    }
}
