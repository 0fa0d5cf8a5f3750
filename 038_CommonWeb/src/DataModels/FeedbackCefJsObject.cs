/*
 * Adds feedback calls to the base page object; a submitted form arrives as JSON and is parsed into
 * FeedbackDataModel before it reaches the handler.
 */
using Common.Web.Interfaces;
using Newtonsoft.Json;
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.DataModels;

public class FeedbackCefJsObject : BaseCefJsObject
{
    private readonly IFeedbackWebClient _cefJsObjectCallBack;

    public FeedbackCefJsObject(IFeedbackWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void sentResponse(string loadData)
    {
        var model = JsonConvert.DeserializeObject<FeedbackDataModel>(loadData);
        _cefJsObjectCallBack?.HandleSubmitFeedback(model);
    }

    /// <summary>
    /// This method hides the base closePopup and ignores param to call HandleClose; a call made
    /// through a BaseCefJsObject reference still runs HandleClosePopup.
    /// </summary>
    public void closePopup(string param)
    {
        _cefJsObjectCallBack?.HandleClose();
    }
}
