namespace Common.Web.Helpers;

using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Models;
using JetBrains.Annotations;
using System;
using Unity;

/// <summary>
/// Optional helper class for lazily loading and accessing <see cref="GenOptions"/> used in Gen-PDF requests.
/// This class is not strictly required, but it simplifies usage by:
/// <list type="bullet">
/// <item><description>Encapsulating the construction of <see cref="GenOptions"/> based on environment defaults.</description></item>
/// <item><description>Initializing service endpoint URLs (<see cref="GenOptions.AuthUrl"/>, <see cref="GenOptions.ProducerURL"/>, <see cref="GenOptions.SubscriptionURL"/>).</description></item>
/// </list>
/// </summary>
public class GenOptionsLoader : IGenOptionsLoader
{
    /// <summary>
    /// Backing lazy holder for the <see cref="GenOptions"/> instance.
    /// </summary>
    [NotNull]
    private Lazy<GenOptions> _options;

    #region Служебные методы

#pragma warning disable CA1003
    /// <inheritdoc />
    public event EventHandler<GenOptions>? ConfigChanged;
#pragma warning restore CA1003

    /// <summary>
    /// Gets the service for accessing known online endpoint URLs for types of requests.
    /// </summary>
    [Dependency]
    [NotNull]
    public IOnlineUrls OnlineUrls { get; init; }

    /// <summary>
    /// Gets the path provider used to build local paths (e.g., templates, temp files).
    /// </summary>
    [Dependency]
    [NotNull]
    public IPathsProvider PathsProvider { get; init; }

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="GenOptionsLoader"/> class and prepares the
    /// lazy initialization of its <see cref="GenOptions"/>.
    /// </summary>
    public GenOptionsLoader()
    {
        // The factory runs on first read of Options, so OnlineUrls must already be injected by
        // then; Unity sets the Dependency properties after this constructor returns.
        _options = new Lazy<GenOptions>(LoadOptions);
    }

    /// <summary>
    /// Gets the lazily initialized options instance (created on first property access).
    /// </summary>
    [NotNull]
    public GenOptions Options => _options.Value;

    /// <summary>
    /// Creates and initializes a new <see cref="GenOptions"/> instance with endpoint URLs loaded from the
    /// configured <see cref="OnlineUrls"/> provider.
    /// </summary>
    /// <returns>A configured <see cref="GenOptions"/> instance used as a template for requests.</returns>
    [NotNull]
    private GenOptions LoadOptions()
    {
        // A fresh GenOptions is built once per loader and then cached by the Lazy, so later
        // changes to OnlineUrls are not picked up.
        var result = new GenOptions();

        // The null-coalescing assignments only fill values that the GenOptions constructor left
        // null; any default it sets itself is kept.
        result.AuthUrl ??= OnlineUrls.UserAuthURL;
        // ProducerURL takes the GenErase endpoint and SubscriptionURL the GenResultErase endpoint;
        // both come from the same provider as the auth URL.
        result.ProducerURL ??= OnlineUrls.GenEraseURL;
        result.SubscriptionURL ??= OnlineUrls.GenResultEraseURL;

        return result;
    }
}
