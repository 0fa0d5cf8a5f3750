/*
 * Marks a web client kind that adds nothing to IWebClient.
 */
namespace Common.Web.Interfaces
{
    public interface IWebPagesWebClient : IWebClient
    {
    }
}
