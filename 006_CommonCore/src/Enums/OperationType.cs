namespace Common.Core.Enums
{
    /// <summary>
    /// Types of operations that can be undone/redone.
    /// </summary>
    public enum OperationType
    {
        /// <summary>
        /// General operations.
        /// </summary>
        General,

        /// <summary>
        /// Virtual copy operations.
        /// </summary>
        VirtualCopy
    }
}
