/*
 * QuestionnaireCefJsObject.close forwards its string argument to HandleClose.
 */
namespace Common.Web.Interfaces;

public interface IQuestionnaireWebClient
{
    event Action Close;

    void HandleClose(string param);
}
