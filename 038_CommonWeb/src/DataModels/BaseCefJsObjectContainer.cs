/*
 * Base for containers that supply the script-facing object, paired with the fixed name
 * ObjCConnector; each subclass supplies the object itself.
 */
using Common.Web.Interfaces;

namespace Common.Web.DataModels;

public abstract class BaseCefJsObjectContainer : ICefJsObjectContainer
{
    public abstract object GetCefJsObject();

    public string JsClassName => "ObjCConnector";
    protected  BaseCefJsObjectContainer() { }
}
