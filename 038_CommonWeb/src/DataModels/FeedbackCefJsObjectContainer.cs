/*
 * Builds one FeedbackCefJsObject around the given handler at construction and returns that same
 * instance every time it is asked.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class FeedbackCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly FeedbackCefJsObject _cefJsObject;

    public FeedbackCefJsObjectContainer(IFeedbackWebClient cefJsObjectCallBack) : base()
    {
        _cefJsObject = new FeedbackCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
