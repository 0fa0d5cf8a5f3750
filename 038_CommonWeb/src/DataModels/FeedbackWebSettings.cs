/*
 * Configures the feedback browser with width 532, height 380 and its script container, and keeps
 * the handler typed as IFeedbackWebClient.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public class FeedbackWebSettings : WebBrowserSettingsBase
{
    public IFeedbackWebClient CefJsObjectCallBack { get; }

    public FeedbackWebSettings(IFeedbackWebClient cefJsObjectCallBack) : base()
    {
        CefJsObjectContainer = new FeedbackCefJsObjectContainer(cefJsObjectCallBack);
        Width = 532;
        Height = 380;
        CefJsObjectCallBack = cefJsObjectCallBack;
    }
}
