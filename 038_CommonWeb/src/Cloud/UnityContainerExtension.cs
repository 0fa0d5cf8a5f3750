using System.Net.Http.Headers;

using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.Interfaces;
using Common.Web.Cloud.Services;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Http.Resilience;

using Unity;

namespace Common.Web.Cloud;

/// <summary>
/// Provides extension methods for Unity container to register various services.
/// </summary>
public static class UnityContainerExtension
{
    /// <summary>
    /// Registers various services in the Unity container.
    /// </summary>
    /// <param name="container">The Unity container.</param>
    public static void RegisterCloud(this IUnityContainer container)
    {
        var onlineUrlsBase = container.Resolve<IOnlineUrls>();

        // A private Microsoft DI collection exists only to build IHttpClientFactory; Unity
        // supplies its singletons and receives the finished factory.
        var services = new ServiceCollection();

        // shared for all clients that use same bearer token
        _ = services.AddSingleton(sp =>
            container.Resolve<Helpers.TokenProvider>());

        // refresh token handler
        _ = services.AddTransient(sp => new RefreshTokenHandler(
            sp.GetRequiredService<Helpers.TokenProvider>()));

        var appInfo = container.Resolve<IApplicationInfo>();

        // add HttpClients to the IHttpClientFactory with specific configurations
        AddHttpClientToServiceCollection(
            services, appInfo, onlineUrlsBase.CloudAPIURL,
            onlineUrlsBase.CloudClientName, TimeoutProfiles.Default);
        AddHttpClientToServiceCollection(
            services, appInfo, onlineUrlsBase.PortfolioAPIURL,
            onlineUrlsBase.PortfolioClientName, TimeoutProfiles.Default);
        // The assistant endpoint gets its own named client so it can use the AiAssistant profile
        // instead of Default.
        AddHttpClientToServiceCollection(
            services, appInfo, onlineUrlsBase.AiAssistantApiUrl,
            onlineUrlsBase.AiAssistantClientName, TimeoutProfiles.AiAssistant);

        // build the service provider
        var serviceProvider = services.BuildServiceProvider();

        // register our custom HttpClient factory as a singleton in Unity
        _ = container.RegisterInstance(
            serviceProvider.GetRequiredService<System.Net.Http.IHttpClientFactory>());

        _ = container.RegisterSingleton<AlbumService>();
        _ = container.RegisterSingleton<AiAssistantService>();
        _ = container.RegisterSingleton<PortfolioImageService>();
        _ = container.RegisterSingleton<PortfolioAlbumService>();
        _ = container.RegisterSingleton<PortfolioUserService>();
        _ = container.RegisterSingleton<DownloadImageService>();
        _ = container.RegisterSingleton<ImageService>();
        _ = container.RegisterSingleton<StateService>();
        _ = container.RegisterSingleton<ResourceService>();
        _ = container.RegisterSingleton<ThumbnailService>();
        _ = container.RegisterSingleton<LastUpdatesService>();
        _ = container.RegisterSingletons<ICloudSizeReporter,
            ICloudSizeNotifier, CloudSizeReporter>();
    }

    /// <summary>
    /// Adds an HttpClient to the service collection with specified configurations.
    /// </summary>
    /// <param name="services">The service collection.</param>
    /// <param name="appInfo">The application info.</param>
    /// <param name="url">The base URL for the HttpClient.</param>
    /// <param name="clientName">The name of the HttpClient.</param>
    /// <param name="profile">API timeout/retry policy applied to this endpoint.</param>
    private static void AddHttpClientToServiceCollection(
        IServiceCollection services,
        IApplicationInfo appInfo,
        string url,
        string clientName,
        TimeoutProfile profile)
    {
        // Ratio convention (set by this override):
        //   AttemptTimeout       = profile.AttemptTimeoutSeconds (per-attempt)
        //   TotalRequestTimeout  = profile.TotalRequestTimeoutSeconds (hard cap on all attempts + delays)
        //   CircuitBreaker.SamplingDuration = 2 * AttemptTimeoutSeconds.
        var samplingSeconds = profile.AttemptTimeoutSeconds * 2;

        // Handlers added first run outermost, so RefreshTokenHandler wraps the resilience pipeline
        // and retries and per-attempt timeouts happen inside a single pass through it.
        _ = services.AddHttpClient(clientName, client =>
        {
            // This lambda runs on each CreateClient call, so a malformed URL throws
            // UriFormatException then, not at registration. Relative request paths resolve against
            // this address.
            client.BaseAddress = new Uri(url);
            client.DefaultRequestHeaders.Accept.Add(
                new MediaTypeWithQualityHeaderValue("application/json"));
            // TryAddWithoutValidation stops a User-Agent that fails strict product-token parsing
            // from throwing.
            _ = client.DefaultRequestHeaders.TryAddWithoutValidation(
                "User-Agent", Helpers.SpecialWebHelper.CreateUserAgent(appInfo));
        })
            .AddHttpMessageHandler<RefreshTokenHandler>()
            .AddStandardResilienceHandler(options =>
        {
            options.Retry.MaxRetryAttempts = profile.MaxRetryAttempts;
            // Jitter spreads retry delays so clients failing together do not retry in lockstep.
            options.Retry.UseJitter = true;
            options.AttemptTimeout.Timeout = TimeSpan.FromSeconds(profile.AttemptTimeoutSeconds);
            // Must exceed the attempt timeout, or the standard handler's options validation fails.
            options.TotalRequestTimeout.Timeout = TimeSpan.FromSeconds(profile.TotalRequestTimeoutSeconds);
            // Options validation rejects a sampling duration below twice the attempt timeout. For
            // example, 30 s per attempt gives 60 s, the smallest value allowed.
            options.CircuitBreaker.SamplingDuration = TimeSpan.FromSeconds(samplingSeconds);
        });
    }
}
