/*
 * Combines the web client and token refresh contracts, adding no members.
 */
namespace Common.Web.Interfaces
{
    public interface IEducationWebClient : IWebClient, IMedusaTokenRefreshClient
    {
    }
}
