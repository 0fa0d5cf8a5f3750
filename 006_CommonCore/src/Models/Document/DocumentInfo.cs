using Common.Core.Interfaces;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// The bundle metadata of a document as its main plist holds it.
    /// </summary>
    public class DocumentInfo : IDocumentInfo
    {
        public string CFBundleIdentifier { get; set; }
        public string CFBundleInfoDictionaryVersion { get; set; }
        public string CFBundleName { get; set; }
        public string CFBundlePackageType { get; set; }
        public string CFBundleShortVersionString { get; set; }
        public string CFBundleVersion { get; set; }
        public string MPMainBundleIdentifier { get; set; }
        public string DocumentVersion { get; set; }
    }
}
