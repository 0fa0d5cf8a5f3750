namespace Common.Core.Interfaces
{
    /// <summary>
    /// CanApplyToAll keeps its value across ValidatePath calls until it is set again or
    /// ResetToDefault is called. The path to use comes back in validatedFilePath.
    /// </summary>
    public interface IPathValidator
    {
        /// <summary>
        /// Is applicable for all.
        /// </summary>
        bool CanApplyToAll { get; set; }

        /// <summary>
        /// Validate file path.
        /// </summary>
        /// <param name="filePath">File path to check.</param>
        /// <param name="validatedFilePath">Validated path.</param>
        /// <param name="isPlugin">For plugin.</param>
        /// <returns>Path validated or not.</returns>
        bool ValidatePath(string filePath, out string validatedFilePath, bool isPlugin = false);

        /// <summary>
        /// Reset to default.
        /// </summary>
        void ResetToDefault();
    }
}
