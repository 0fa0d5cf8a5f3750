/*
 * Adds UpgradeFromExpress to the full IOnlineUrls set of links.
 */
namespace Common.Infrastructure.Interfaces
{
	public interface IOnlineUrlsCanUpgradeFromExpress : IOnlineUrls, IOnlineUrlsMinimal, IOnlineUrlsBase
	{
		string UpgradeFromExpress { get; }
	}
}
