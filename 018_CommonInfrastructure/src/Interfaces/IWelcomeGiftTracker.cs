using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Plugin;

namespace Common.Infrastructure.Interfaces;

/// <summary>
/// Shared ledger of welcome-gift progress: tutorial completions, the opened-filter set
/// and task readiness.
/// </summary>
public interface IWelcomeGiftTracker
{
    /// <summary>Raised when the set of opened filters changes.</summary>
    event Action OpenFiltersChanged;

    /// <summary>Whether the filter has been opened.</summary>
    bool IsFilterOpen(FilterType filterType);

    /// <summary>Mark a welcome-gift task as done.</summary>
    void TaskDone(GamificationChecklistTaskEnum task);

    /// <summary>A tool/filter was used.</summary>
    void ToolUsed(FilterType filterType, string paramName);

    /// <summary>The onboarding tutorial <paramref name="tutorialId"/> was completed.</summary>
    void TutorialCompleted(string tutorialId);

    /// <summary>An AI extension was applied.</summary>
    void ExtensionApplied(ExtensionType extensionType);

    /// <summary>A photo was edited.</summary>
    void PhotoEdited(string photoId);
}
