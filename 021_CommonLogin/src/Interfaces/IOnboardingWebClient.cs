/*
 * Extends the web client contract with a popup-close callback that page script can trigger.
 */
namespace Common.Login.Interfaces
{
    public interface IOnboardingWebClient : IEvderiaWebClient
    {
        void ClosePopup();
    }
}
