/*
 * Wraps the album endpoints under "portfolio/v1/albums": creating, listing, deleting and
 * publishing albums. All calls go through the SendAsync wrappers of PortfolioApiServiceBase.
 */
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Common.Web.Models;

namespace Common.Web.Cloud.Services;

public class PortfolioAlbumService : PortfolioApiServiceBase
{
    private const string AlbumURL = "portfolio/v1/albums";

    public PortfolioAlbumService(
        IHttpClientFactory httpClientFactory,
        IOnlineUrls onlineUrlsBase)
        : base(httpClientFactory, onlineUrlsBase)
    {
    }

    public Task<PortfolioNewAlbum> AddNewAlbumAsync(PortfolioAlbumRequestWrapper album, CancellationToken cancellationToken)
    {
        var httpRequest = CreateRequest(HttpMethod.Post, AlbumURL, album);
        // Returns the SendAsync task without awaiting it, so errors surface when the caller
        // awaits.
        return SendAsync<PortfolioNewAlbum>(httpRequest, cancellationToken);
    }

    public async Task<List<PortfolioAlbum>?> GetAllAlbumsAsync(CancellationToken cancellationToken)
    {
        var httpRequest = CreateRequest(HttpMethod.Get, AlbumURL);
        var response = await SendAsync<ItemsWrapper<PortfolioAlbum>>(httpRequest, cancellationToken);
        // A null response gives an empty list; otherwise Items is returned as it is, which may
        // itself be null.
        return response == null ? [] : response?.Items;
    }
    
    /// <summary>
    /// Returns true whenever SendAsync completes; an exception from SendAsync propagates instead of
    /// producing false.
    /// </summary>
    public async Task<bool> DeleteAlbumAsync(string albumId, CancellationToken cancellationToken)
    {
        var httpRequest = CreateRequest(HttpMethod.Delete, $"{AlbumURL}/{albumId}");
        await SendAsync(httpRequest, cancellationToken);
        return true;
    }

    public async Task PublishAlbumAsync(string albumId, PortfolioAlbumPublishRequestWrapper portfolioAlbumRequestWrapper, CancellationToken cancellationToken)
    {
        // Posts the publish settings to "{albumId}/publish"; nothing is read back.
        var httpRequest = CreateRequest(HttpMethod.Post, $"{AlbumURL}/{albumId}/publish", portfolioAlbumRequestWrapper);
        await SendAsync(httpRequest, cancellationToken);
    }
}
