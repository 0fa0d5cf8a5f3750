/*
 * Configures the survey browser with width 748, height 458 and its script container, and keeps the
 * ISurveyWebClient handler.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class SurveyWebSettings : WebBrowserSettingsBase
{
    public ISurveyWebClient CefJsObjectCallBack { get; }

    public SurveyWebSettings(ISurveyWebClient cefJsObjectCallBack) : base()
    {
        CefJsObjectContainer = new SurveyCefJsObjectContainer(cefJsObjectCallBack);
        Width = 748;
        Height = 458;
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
