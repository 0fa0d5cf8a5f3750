/*
 * A marker contract over the web client that declares no members of its own.
 */
namespace Common.Web.Interfaces
{
    public interface IReferralWebClient : IWebClient
    {
    }
}
