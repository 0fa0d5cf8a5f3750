/*
 * Adds the two plugin purchase links to IOnlineUrlsBase.
 */
namespace Common.Infrastructure.Interfaces
{
	public interface IOnlineUrlsMinimal : IOnlineUrlsBase
	{
		string BuyFromPlugin        { get; }
		string BuyAuroraFromPlugin  { get; }
	}
}
