/*
 * Adds the extensions-shop calls to the base page object. Each one goes to an
 * IExtensionsShowWebClient, and the same handler is also passed to the base as its IWebClient.
 */
using System.Dynamic;
using Common.Web.Interfaces;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class ExtensionsShopCefJsObject : BaseCefJsObject
{
    /// <summary>
    /// Held with the narrower type because the base field is private and typed IWebClient, which
    /// can't reach the shop handlers.
    /// </summary>
    private readonly IExtensionsShowWebClient _cefJsObjectCallBack;

    public ExtensionsShopCefJsObject(IExtensionsShowWebClient cefJsObjectCallBack) : base(cefJsObjectCallBack)
    {
        _cefJsObjectCallBack = cefJsObjectCallBack;
    }

    public void checkforupdates(object param) //Check for extensions updates
    {
        _cefJsObjectCallBack?.HandleCheckForUpdates();
    }

    public void installExtension(ExpandoObject param)
    {
        // The script object arrives as an ExpandoObject and is serialized back into a JSON string
        // for the handler.
        string jsonString = JsonConvert.SerializeObject(param);
        _cefJsObjectCallBack?.HandleInstallExtension(jsonString);
    }

    public void downloadAssetStart(string installedAssetInfo)
    {
        _cefJsObjectCallBack?.HandleInstallAsset(installedAssetInfo);
    }
}
