namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Where the sharing code probes to learn which local address faces the network. Unset, the
    /// first live non-loopback IPv4 address of this machine is taken; set it before the server
    /// starts to probe a host instead.
    /// </summary>
    public static class NetworkSettings
    {
        public static string ProbeHost { get; set; }
    }
}
