/*
 * Script-facing object whose close forwards its argument to the callback, doing nothing when the
 * callback is null.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class QuestionnaireCefJsObject
{
    private readonly IQuestionnaireWebClient? _callback;

    public QuestionnaireCefJsObject(IQuestionnaireWebClient? callback)
    {
        _callback = callback;
    }

    public void close(string param) => _callback?.HandleClose(param);
}
