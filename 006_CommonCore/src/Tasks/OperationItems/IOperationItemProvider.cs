namespace Common.Core.Tasks.OperationItems
{
	/// <summary>
	/// Hands out operation items to the processors.
	/// </summary>
	public interface IOperationItemProvider : IItemsProvider<IOperationItem>
	{
	}
}
