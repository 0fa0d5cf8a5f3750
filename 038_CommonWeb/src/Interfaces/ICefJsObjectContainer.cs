/*
 * Pairs a JavaScript class name with the object that GetCefJsObject returns.
 */
namespace Common.Web.Interfaces
{
    public interface ICefJsObjectContainer
    {
        string JsClassName { get; }

        object GetCefJsObject();
    }
}
