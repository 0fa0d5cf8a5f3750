namespace Common.Core.Operations
{
	/// <summary>
	/// Offers two ways to stop work: Cancel lets the operation stop in a consistent state, Abort
	/// stops it forcibly.
	/// </summary>
	public interface ICancelableOperation
	{
		/// <summary>
		/// Asks operation to be stopped execution.
		/// This action is waited if it is not completed.
		/// Operation decides itself how to stop execution more quickly.
		/// </summary>
		void Cancel();

		/// <summary>
		/// Asks to stop operation forcibly.
		/// Operation does not guarantee application data consistency.
		/// </summary>
		void Abort();
	}
}
