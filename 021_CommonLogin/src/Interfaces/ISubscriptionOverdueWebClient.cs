/*
 * Adds a parameterless ClosePopup overload alongside the inherited ClosePopup(string).
 */
namespace Common.Login.Interfaces
{
	public interface ISubscriptionOverdueWebClient : IEvderiaWebClient
	{
		void ClosePopup();
	}
}
