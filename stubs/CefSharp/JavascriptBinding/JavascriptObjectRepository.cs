// Stand-in for CefSharp (the Chromium browser control): plain, it starts no browser and loads nothing.
using System.Collections.Generic;

namespace CefSharp.JavascriptBinding
{
    /// <summary>
    /// Keeps the objects registered by name. With no page loaded nothing calls into them.
    /// </summary>
    internal class JavascriptObjectRepository : IJavascriptObjectRepository
    {
        private readonly Dictionary<string, object> _objects = new();

        public JavascriptBindingSettings Settings { get; } = new();

        public IJavascriptNameConverter NameConverter { get; set; }

        public bool IsBound(string name) => _objects.ContainsKey(name);

        public void Register(string name, object objectToBind)
        {
            _objects.Add(name, objectToBind);
        }
    }
}
