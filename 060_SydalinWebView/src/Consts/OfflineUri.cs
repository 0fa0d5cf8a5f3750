/*
 * Holds the fixed address of the bundled tutorial page.
 */
namespace Sydalin.WebView.Consts
{
    public class OfflineUri
    {
        public const string Tutorial = "resource://res/index.html";
    }
}
