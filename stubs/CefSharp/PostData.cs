// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System.Collections.Generic;

namespace CefSharp
{
    /// <summary>
    /// The body of a request, as a list of string elements.
    /// </summary>
    public class PostData
    {
        private readonly List<string> _elements = new();

        public bool AddData(string data)
        {
            _elements.Add(data);
            return true;
        }
    }
}
