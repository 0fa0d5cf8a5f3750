/*
 * Activation-only callbacks that ActivationCefJsObject forwards to, beyond the shared
 * IEvderiaWebClient ones.
 */
namespace Common.Login.Interfaces
{
	public interface IActivationWebClient : IEvderiaWebClient
	{
		void ContinueTrial(string param);
		void SignOut();
		void UpdateLicense(string userData);
	}
}
