using Common.Web.DataModels;

namespace Common.Web.Interfaces;

/// <summary>
/// Service that fetches the customer's questionnaire answers, caches them and exposes a change event.
/// </summary>
public interface IQuestionnaireAnswersService
{
    /// <summary>
    /// Raised when the answers change.
    /// </summary>
    event Action<QuestionnaireAnswers> QuestionnaireChanged;

    /// <summary>
    /// Fetches the answers from the backend; returns null when there are none.
    /// </summary>
    Task<QuestionnaireAnswers?> FetchQuestionnaireAnswersAsync();

    /// <summary>
    /// Returns the latest cached answers, or null if none exist yet.
    /// </summary>
    QuestionnaireAnswers? GetCachedAnswers();

    /// <summary>
    /// Applies the favorites from the answers.
    /// </summary>
    Task ApplyFavoritesFromAnswersAsync();
}
