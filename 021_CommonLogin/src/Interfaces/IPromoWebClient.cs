namespace Common.Login.Interfaces
{
	/// <summary>
	/// Actions the promotion page can request; it asks for nothing beyond the shared ones.
	/// </summary>
	public interface IPromoWebClient : IEvderiaWebClient
	{
	}
}
