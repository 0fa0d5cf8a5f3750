namespace Common.Core.Interfaces
{
	/// <summary>
	/// An object whose state the undo history records; operations are matched to it by target.
	/// </summary>
	public interface IStatefullObject
	{
	}
}
