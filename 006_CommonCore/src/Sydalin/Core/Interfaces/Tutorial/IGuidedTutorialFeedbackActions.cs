/*
 * Contract for guided-tutorial actions: checking and saving a named preset, and enabling
 * before/after comparison.
 */
namespace Sydalin.Core.Interfaces.Tutorial
{
    public interface IGuidedTutorialFeedbackActions
    {
        bool CanSaveAsPreset();
        void SaveAsPreset(string name);
        void EnableBeforeAfterCompare();
    }
}
