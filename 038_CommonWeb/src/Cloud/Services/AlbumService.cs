/*
 * Creates albums and lists all albums through the cloud client, using relative paths under
 * api/v1/album that the client's base address resolves.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;

namespace Common.Web.Cloud.Services;

public class AlbumService : CloudApiServiceBase
{
	private const string AlbumURL = "api/v1/album";

	public AlbumService(IHttpClientFactory httpClientFactory, IOnlineUrls onlineUrlsBase) : base(httpClientFactory, onlineUrlsBase)
	{
	}

	public async Task AddNewAlbumAsync(AlbumRequestWrapper album, CancellationToken cancellationToken)
	{
		var request = CreateRequest(HttpMethod.Post, AlbumURL, album);
		await SendAsync(request, cancellationToken);
	}

	public async Task<List<AlbumResponse>?> GetAllAlbumsAsync(CancellationToken cancellationToken)
	{
		var request = CreateRequest(HttpMethod.Get, $"{AlbumURL}/all");

		var result = await SendAsync<ItemsWrapper<AlbumResponse>>(request, cancellationToken);
			
		// Returns the list held by the wrapper; a failed call throws inside SendAsync and never
		// reaches this line.
		return result?.Items;
	}
}
