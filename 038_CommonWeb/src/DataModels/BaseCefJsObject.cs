/*
 * Receives calls from page script and forwards each one to an IWebClient handler. Every forward
 * uses ?., so a null handler makes the call do nothing. Derived page objects inherit these four
 * calls and add their own.
 */
using Common.Web.Interfaces;
using Newtonsoft.Json;
using Common.Web.DataModels.EvderiaAccount;
using Common.Web;

namespace Common.Web.DataModels;

public class BaseCefJsObject
{
    private readonly IWebClient _cefJsObjectCallBack;

    public BaseCefJsObject(IWebClient cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void openWebview(string url)
    {
        _cefJsObjectCallBack?.HandleOpenWebview(url);
    }

    public void closePopup(string param)
    {
        _cefJsObjectCallBack?.HandleClosePopup(param);
    }

    public void getWindowSize(string param)
    {
        // param must be JSON that fits CallbackSizeDataModel, and only its Width and Height are
        // passed on.
        var size = JsonConvert.DeserializeObject<CallbackSizeDataModel>(param);
        _cefJsObjectCallBack?.HandleSetBrowserSize(size.Width, size.Height);
    }

    public void openUrl(string param)
    {
        _cefJsObjectCallBack?.OpenUrl(param);
    }
}
