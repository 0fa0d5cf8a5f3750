namespace Common.Infrastructure.Interfaces
{
	/// <summary>
	/// The licence state permissions are answered from; the licence checker holds it.
	/// </summary>
	public interface ILicenseState
	{
		bool IsMembership { get; }
	}
}
