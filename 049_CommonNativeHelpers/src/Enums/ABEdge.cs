namespace Common.Native.Helpers.Enums
{
    /// <summary>
    /// Describes docking edge.
    /// </summary>
    public enum ABEdge : int
    {
        /// <summary>
        /// Edge on the left side of the screen.
        /// </summary>
        ABE_LEFT = 0,

        /// <summary>
        /// Edge on the top side of the screen.
        /// </summary>
        ABE_TOP = 1,

        /// <summary>
        /// Edge on the right side of the screen.
        /// </summary>
        ABE_RIGHT = 2,

        /// <summary>
        /// Edge on bottom side of the screen.
        /// </summary>
        ABE_BOTTOM = 3,
    }
}
