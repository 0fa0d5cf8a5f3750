/*
 * JSON reply carrying a success flag, a message and the questionnaire answers, which stay null
 * when the JSON has no answers field.
 */
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class QuestionnaireAnswersResponse
{
    [JsonProperty("success")]
    public bool Success { get; set; }

    [JsonProperty("message")]
    public string Message { get; set; }

    [JsonProperty("answers")]
    public QuestionnaireAnswers Answers { get; set; }
}
