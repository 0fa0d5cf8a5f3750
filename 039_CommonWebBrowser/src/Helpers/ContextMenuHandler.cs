using CefSharp;

namespace Common.WebBrowser.Helpers;

/// <summary>
/// Replaces the browser's default context menu; it adds no entries of its own.
/// </summary>
public class ContextMenuHandler : IContextMenuHandler
{
}
