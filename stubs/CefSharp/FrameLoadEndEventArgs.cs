// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System;

namespace CefSharp
{
    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(IFrame frame)
        {
            Frame = frame;
        }

        public IFrame Frame { get; }
    }
}
