namespace Common.Native.Enums
{
    /// <summary>
    /// Messages sent by SHAppBarMessage.
    /// </summary>
    public enum AppBarMessages : int
    {
        /// <summary>
        /// ABM_GETSTATE: retrieves the autohide and always-on-top states of the taskbar.
        /// </summary>
        GetState = 0x4,

        /// <summary>
        /// ABM_GETTASKBARPOS: retrieves the bounding rectangle of the taskbar.
        /// </summary>
        GetTaskbarPos = 0x5,
    }
}
