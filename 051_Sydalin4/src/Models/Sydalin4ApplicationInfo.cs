/*
 * Fills in, as fixed values, the identity that the shared application info base asks of its
 * subclasses: a Normal application type and preset group 5 by default, with the licensing name,
 * application id and bundle all naming Sydalin4.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Sydalin4.Models
{
    /// <summary>
    /// Every identity member maps to Sydalin4.
    /// </summary>
    public class Sydalin4ApplicationInfo : BaseApplicationInfo
    {
        public override string AppNameLicensing => "Sydalin4";

        public override ApplicationIDEnum ApplicationID => ApplicationIDEnum.Sydalin4;

        public override ApplicationTypeEnum ApplicationType => ApplicationTypeEnum.Normal;

        public override BundleIdEnum BundleId => BundleIdEnum.Sydalin4;

        public override int DefaultPresetGroupId => 5;
    }
}
