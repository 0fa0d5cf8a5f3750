/*
 * Creates one EducationCefJsObject when the container is constructed and returns that same
 * instance from every GetCefJsObject call.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class EducationCefJsObjectContainer : BaseCefJsObjectContainer
{
    private readonly EducationCefJsObject _cefJsObject;

    public EducationCefJsObjectContainer(IEducationWebClient cefJsObjectCallBack)
    {
        _cefJsObject = new(cefJsObjectCallBack);
    }

    public override object GetCefJsObject()
    {
        return _cefJsObject;
    }
}
