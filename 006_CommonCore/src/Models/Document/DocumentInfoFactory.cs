/*
 * Builds a DocumentInfo from a plist dictionary. Each field comes from the key named after the
 * matching IDocumentInfo property, and where that lookup yields null, from the running
 * application's info or from a fixed constant.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Infrastructure.Interfaces;
using PListNet.Nodes;

namespace Common.Core.Models.Document
{
    /// <summary>
    /// Reads the document info from a document's main plist. A key the plist lacks, or every key
    /// when there is no plist (a new document), takes the running application's value.
    /// </summary>
    public class DocumentInfoFactory : IDocumentInfoFactory<DocumentInfo>
    {
        /// <summary>
        /// Fixed fallbacks for the three fields the application info does not supply.
        /// </summary>
        private const string InfoDictionaryVersion = "6.0";
        private const string PackageType = "BNDL";
        private const string CurrentDocumentVersion = "1";

        /// <summary>
        /// Supplies the bundle id, the name and the versions used when the plist lacks them.
        /// </summary>
        private readonly IApplicationInfo _applicationInfo;

        public DocumentInfoFactory(IApplicationInfo applicationInfo)
        {
            _applicationInfo = applicationInfo;
        }

        public DocumentInfo CreateDocumentInfo(DictionaryNode node)
        {
            // Keys come from nameof, so renaming an IDocumentInfo property changes which plist key
            // is read. The ?? falls back only on null, so a key present with an empty string keeps
            // the empty string. CFBundleIdentifier and MPMainBundleIdentifier share the same
            // fallback, BundleIdStr.
            return new DocumentInfo
            {
                CFBundleIdentifier = node.GetValueStringNode(nameof(IDocumentInfo.CFBundleIdentifier)) ?? _applicationInfo.BundleIdStr,
                CFBundleInfoDictionaryVersion = node.GetValueStringNode(nameof(IDocumentInfo.CFBundleInfoDictionaryVersion)) ?? InfoDictionaryVersion,
                CFBundleName = node.GetValueStringNode(nameof(IDocumentInfo.CFBundleName)) ?? _applicationInfo.AppName,
                CFBundlePackageType = node.GetValueStringNode(nameof(IDocumentInfo.CFBundlePackageType)) ?? PackageType,
                CFBundleShortVersionString = node.GetValueStringNode(nameof(IDocumentInfo.CFBundleShortVersionString)) ?? _applicationInfo.AppVersionShort,
                CFBundleVersion = node.GetValueStringNode(nameof(IDocumentInfo.CFBundleVersion)) ?? _applicationInfo.AppVersionFull,
                MPMainBundleIdentifier = node.GetValueStringNode(nameof(IDocumentInfo.MPMainBundleIdentifier)) ?? _applicationInfo.BundleIdStr,
                DocumentVersion = node.GetValueStringNode(nameof(IDocumentInfo.DocumentVersion)) ?? CurrentDocumentVersion
            };
        }
    }
}
