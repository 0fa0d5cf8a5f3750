/*
 * Exposes seven key names as strings, such as the app name, version, uuid and cached resources
 * keys.
 */
namespace Common.Infrastructure.ApplicationEnvironment;

public interface IPlistInfoProvider
{
    string CreationInfoKey { get; }
    string AppNameKey { get; }
    string VersionKey { get; }
    string UuidKey { get; }
    string NameKey { get; }
    string AdjustmentLayersKey { get; }
    string CachedResourcesKey { get;}
}
