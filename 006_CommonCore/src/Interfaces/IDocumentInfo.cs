/*
 * Holds document metadata named after Apple bundle Info.plist keys, such as CFBundleIdentifier and
 * CFBundleVersion, plus a document version; all are settable strings.
 */
namespace Common.Core.Interfaces
{
    public interface IDocumentInfo
    {
        string CFBundleIdentifier { get; set; }
        string CFBundleInfoDictionaryVersion { get; set; }
        string CFBundleName { get; set; }
        string CFBundlePackageType { get; set; }
        string CFBundleShortVersionString { get; set; }
        string CFBundleVersion { get; set; }
        string MPMainBundleIdentifier { get; set; }
        string DocumentVersion { get; set; }
    }
}
