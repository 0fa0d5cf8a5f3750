using System.ComponentModel;

namespace Common.Core.Enums
{
	/// <summary>
	/// Each Description value is a name string for the group; keep it unchanged wherever it is
	/// looked up by name.
	/// </summary>
	public enum EffectsGroupType
	{
		All,
		/// <summary>
		/// Old left panel
		/// </summary>
		[Description("Groups")] Group,
		/// <summary>
		/// Sunny left panel
		/// </summary>
		[Description("TabGroups")] TabGroup,
		/// <summary>
		/// Sunny right panel
		/// </summary>
		[Description("AdvancedGroups")] AdvancedGroup,
		/// <summary>
		/// Sunny right panel Extended
		/// </summary>
		[Description("ExtendedTabGroups")] ExtendedTabGroup
	}
}
