/*
 * Wraps one QuestionnaireCefJsObject, built once from the callback, and returns that same instance
 * on every GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class QuestionnaireCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly QuestionnaireCefJsObject _cefJsObject;

    public QuestionnaireCefJsObjectContainer(IQuestionnaireWebClient? callback)
    {
        _cefJsObject = new QuestionnaireCefJsObject(callback);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
