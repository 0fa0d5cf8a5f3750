// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System;

namespace CefSharp
{
    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(IBrowser browser, string url)
        {
            Browser = browser;
            Url = url;
        }

        public IBrowser Browser { get; }

        public string Url { get; }
    }
}
