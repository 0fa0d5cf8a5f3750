/*
 * Wraps one SurveyCefJsObject, created at construction, and hands that same instance back on each
 * request.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class SurveyCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly SurveyCefJsObject _cefJsObject;

    public SurveyCefJsObjectContainer(ISurveyWebClient cefJsObjectCallBack) : base()
    {
        _cefJsObject = new SurveyCefJsObject(cefJsObjectCallBack);
    }

    public override object GetCefJsObject() => _cefJsObject;
}
