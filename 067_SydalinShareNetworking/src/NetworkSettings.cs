namespace Sydalin.Share.Networking
{
    /// <summary>
    /// Where the sharing code probes to learn which local address faces the network. It points at
    /// this machine; set it before the server starts to probe elsewhere.
    /// </summary>
    public static class NetworkSettings
    {
        public static string ProbeHost { get; set; } = "127.0.0.1";
    }
}
