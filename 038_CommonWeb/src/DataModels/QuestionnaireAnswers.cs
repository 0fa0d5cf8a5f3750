/*
 * Questionnaire answers read from JSON; a null field is treated as an unanswered question.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class QuestionnaireAnswers
{
    [JsonProperty("q_experience")]
    public int? Experience { get; set; }

    [JsonProperty("q_mainly_enhancements")]
    public int? MainlyEnhancements { get; set; }

    [JsonProperty("q_mainly_travel_edit")]
    public int? MainlyTravelEdit { get; set; }

    [JsonProperty("q_mainly_restoration")]
    public int? MainlyRestoration { get; set; }

    [JsonProperty("q_mainly_retouching")]
    public int? MainlyRetouching { get; set; }

    [JsonProperty("q_mainly_creative_edit")]
    public int? MainlyCreativeEdit { get; set; }

    /// <summary>
    /// True when Experience or any segment answer is set; a zero still counts as an answer because
    /// only null is checked.
    /// </summary>
    public bool HasAnyAnswer() => Experience != null || HasSegmentAnswer();

    public bool HasSegmentAnswer() => MainlyEnhancements != null
                                      || MainlyTravelEdit != null
                                      || MainlyRestoration != null
                                      || MainlyRetouching != null
                                      || MainlyCreativeEdit != null;

    /// <summary>
    /// Null-tolerant emptiness test. For example, Experience null and MainlyRetouching 2 gives
    /// false. The attribute lets callers use answers without a null check after a false result.
    /// </summary>
    public static bool IsNullOrEmpty([NotNullWhen(false)] QuestionnaireAnswers answers) =>
        answers == null || !answers.HasAnyAnswer();
}
