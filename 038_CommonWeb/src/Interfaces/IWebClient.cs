/*
 * Base contract for web clients, where each Handle method matches an event by name and by argument
 * types.
 */
using System;

namespace Common.Web.Interfaces
{
    public interface IWebClient
    {
        event Action<int, int> SetBrowserSize;

        event Action<string> OpenWebview;

        event Action<string> ClosePopup;

        void HandleSetBrowserSize(int width, int height);

        void HandleOpenWebview(string url);

        void HandleClosePopup(string param);

        void OpenUrl(string url);
    }
}
