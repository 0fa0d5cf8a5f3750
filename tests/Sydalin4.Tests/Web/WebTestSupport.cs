/*
 * FolderPaths implements IPathsProvider through DispatchProxy: every string-returning member
 * returns Folder, and every other member returns null. TestAppInfo fixes the edition values used
 * by the web tests.
 */
using System.Reflection;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Sydalin4.Tests.Web
{
    /// <summary>Test inputs: a paths provider answering every folder with one scratch folder, and the edition facts.</summary>
    public class FolderPaths : DispatchProxy
    {
        /// <summary>
        /// Set only by In, right after the proxy is created.
        /// </summary>
        public string Folder { get; private set; }

        public static IPathsProvider In(string folder)
        {
            var proxy = Create<IPathsProvider, FolderPaths>();
            ((FolderPaths)(object)proxy).Folder = folder;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args) =>
            targetMethod.ReturnType == typeof(string) ? Folder : null;
    }

    public class TestAppInfo : BaseApplicationInfo
    {
        public override string AppNameLicensing => "Sydalin4";
        /// <summary>
        /// Zero values of both enums; the rest of the edition values are fixed explicitly.
        /// </summary>
        public override ApplicationIDEnum ApplicationID => default;
        public override ApplicationTypeEnum ApplicationType => default;
        public override BundleIdEnum BundleId => BundleIdEnum.Sydalin4;
        public override int DefaultPresetGroupId => 5;
    }
}
