namespace Common.Infrastructure.Interfaces.ViewModels;

/// <summary>
/// Gamification checklist orchestrator. Arms/disarms the checklist and reacts to navigation
/// between the modules.
/// </summary>
public interface IGamificationChecklistViewModel
{
    /// <summary>Whether the checklist is enabled for this session/stage.</summary>
    bool IsChecklistEnabled { get; }

    /// <summary>Whether the checklist should be shown.</summary>
    bool IsChecklistVisible { get; }

    /// <summary>Whether the user dismissed the checklist for the rest of the session.</summary>
    bool IsChecklistDismissed { get; }

    /// <summary>Whether the welcome gift has been awarded for this install.</summary>
    bool IsWelcomeGiftFinished { get; }

    /// <summary>Whether every checklist step is done.</summary>
    bool IsChecklistFinished { get; }

    /// <summary>Progress counter — number of completed steps.</summary>
    int CompletedSteps { get; }

    /// <summary>Progress counter — total number of steps.</summary>
    int TotalSteps { get; }

    /// <summary>Human-readable progress string.</summary>
    string StepsProgress { get; }

    /// <summary>
    /// Sets the checklist entry-point availability.
    /// </summary>
    void SetChecklistAvailable(bool isAvailable, bool isSilent = false);

    /// <summary>
    /// User enters/leaves the editing area.
    /// </summary>
    void SetEditingNavigationAvailable(bool isAvailable);
}
