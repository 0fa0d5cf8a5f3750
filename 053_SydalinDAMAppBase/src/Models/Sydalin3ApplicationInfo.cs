using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Sydalin.DAM.AppBase.Models
{
	/// <summary>
	/// Every identity member maps to Sydalin3; the preset group is a fixed ID.
	/// </summary>
	public class Sydalin3ApplicationInfo : BaseApplicationInfo
	{
		public override string AppNameLicensing => "Sydalin3";

		public override ApplicationIDEnum ApplicationID => ApplicationIDEnum.Sydalin3;

		public override ApplicationTypeEnum ApplicationType => ApplicationTypeEnum.Sydalin3;

		public override BundleIdEnum BundleId => BundleIdEnum.Sydalin3;

		public override int DefaultPresetGroupId => 5;
	}
}
