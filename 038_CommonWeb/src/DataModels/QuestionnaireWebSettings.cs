/*
 * Fills the inherited CefJsObjectContainer with a questionnaire container built from the callback
 * and also exposes that callback, possibly null.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class QuestionnaireWebSettings : WebBrowserSettingsBase
{
    public IQuestionnaireWebClient? CefJsObjectCallBack { get; }

    public QuestionnaireWebSettings(IQuestionnaireWebClient? callback)
    {
        CefJsObjectContainer = new QuestionnaireCefJsObjectContainer(callback);
        CefJsObjectCallBack = callback;
    }
}
