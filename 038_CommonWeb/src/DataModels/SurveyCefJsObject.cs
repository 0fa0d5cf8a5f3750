/*
 * Forwards survey script calls to an ISurveyWebClient and passes each param string through
 * unchanged; a null handler makes every call do nothing.
 */
using Common.Web.Interfaces;
using Newtonsoft.Json;
using Common.Web.DataModels.EvderiaAccount;

namespace Common.Web.DataModels;

public class SurveyCefJsObject
{
    private readonly ISurveyWebClient _cefJsObjectCallBack;

    public SurveyCefJsObject(ISurveyWebClient cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void handleSkip(string param)
    {
        _cefJsObjectCallBack?.HandleSkip(param);
    }

    /// <summary>
    /// Calls HandleClose just as handleClose does, so the handler can't tell "later" apart from
    /// "close".
    /// </summary>
    public void handleLater(string param)
    {
        _cefJsObjectCallBack?.HandleClose(param);
    }

    public void handleClose(string param)
    {
        _cefJsObjectCallBack?.HandleClose(param);
    }

    public void handleSuccessfulFeedback(string param)
    {
        _cefJsObjectCallBack?.HandleSuccessfulFeedback(param);
    }
}
