using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;

namespace Common.Infrastructure.Interfaces
{
	/// <summary>
	/// Names, version and bundle of the running application.
	/// </summary>
	public interface IApplicationInfo
	{
		ApplicationIDEnum ApplicationID { get; }
		string AppName { get; }
		string AppNameLicensing { get; }
		Version AppVersion { get; }
		string AppVersionFull { get; }
		string AppVersionShort { get; }
		BundleIdEnum BundleId { get; }
		string BundleIdStr { get; }
		int DefaultPresetGroupId { get; }
		bool IsWindowsStore { get; }
		bool IsChineseVersion { get; }
		/// <summary>
		/// Seconds since the application started.
		/// </summary>
		double GetExecutingTimeInSeconds();
	}
}
