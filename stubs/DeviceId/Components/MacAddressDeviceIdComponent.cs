// Stand-in for DeviceId 5.x (builds a device identifier from hardware components): a small working replacement.
using System;
using System.Linq;
using System.Net.NetworkInformation;

namespace DeviceId.Components
{
    /// <summary>
    /// The MAC addresses of the network interfaces, sorted and joined with commas. Loopback, tunnel
    /// and dial-up interfaces count as non-physical.
    /// </summary>
    public class MacAddressDeviceIdComponent : IDeviceIdComponent
    {
        private readonly bool _excludeWireless;
        private readonly bool _excludeNonPhysical;

        public MacAddressDeviceIdComponent(bool excludeWireless, bool excludeNonPhysical)
        {
            _excludeWireless = excludeWireless;
            _excludeNonPhysical = excludeNonPhysical;
        }

        public string GetValue()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => !_excludeWireless || x.NetworkInterfaceType != NetworkInterfaceType.Wireless80211)
                .Where(x => !_excludeNonPhysical || !IsNonPhysical(x.NetworkInterfaceType))
                .Select(x => x.GetPhysicalAddress().ToString())
                .Where(x => x.Length > 0 && x.Any(c => c != '0'))
                .Distinct()
                .OrderBy(x => x, StringComparer.Ordinal);

            return string.Join(",", addresses);
        }

        private static bool IsNonPhysical(NetworkInterfaceType type)
        {
            return type is NetworkInterfaceType.Loopback or NetworkInterfaceType.Tunnel or NetworkInterfaceType.Ppp;
        }
    }
}
