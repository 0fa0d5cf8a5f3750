/*
 * Login-only callbacks that LoginCefJsObject forwards to, each receiving the page's param
 * unchanged.
 */
namespace Common.Login.Interfaces
{
	public interface ILoginWebClient : IEvderiaWebClient
	{
		void GetUserData(string param);
		void InitUserData(string param);
		void CheckEmail(string param);
		void ContinueTrial(string param);
	}
}
