/*
 * Education browser settings: the inherited CefJsObjectContainer and the CefJsObjectCallBack
 * property are both built from the single client passed to the constructor.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class EducationWebSettings : WebBrowserSettingsBase
{
    public IEducationWebClient CefJsObjectCallBack { get; }

    public EducationWebSettings(IEducationWebClient cefJsObjectCallBack)
    {
        CefJsObjectContainer = new EducationCefJsObjectContainer(cefJsObjectCallBack);
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
