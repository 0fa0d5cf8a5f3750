namespace Common.Infrastructure.Enums
{
	/// <summary>
	/// Kinds of node in the library tree.
	/// </summary>
	public enum NodeTypeEnum
	{
		Root,
		Folder,
		Album,
		SingleEdits,
		RecentlyAdded,
		Organize,
		LostEdits,
		ExtendedSearch
	}
}
