/*
 * Checks a file path, yielding an adjusted path, and resets to defaults.
 */
namespace Common.Core.Helpers.Interfaces
{
    using Localizer;

    public interface IPathValidator
    {
        bool ValidatePath(string filePath, out string validatedFilePath, bool isApplyAllPossible = true);

        void ResetToDefault();
    }
}
