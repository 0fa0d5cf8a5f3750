/*
 * Passes activation actions to the IAccountManager given at construction, adding only a guard
 * around sign-out.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Login.Models
{
	public class ActivationModel
	{
		private readonly IAccountManager _accountManager;

		public ActivationModel(IAccountManager accountManager)
		{
			_accountManager = accountManager.OrThrowIfNull(nameof(accountManager));
		}

		public void SignOut()
		{
			// Sign-out happens only when the manager reports that it is allowed; otherwise the
			// call silently does nothing.
			if(_accountManager.GetCanSignOut())
			{
				_accountManager.SignOut();
			}
		}

		public void ContinueTrial(bool canUnlockNavigation)
		{
			_accountManager.ContinueTrial(canUnlockNavigation);
		}
		/// <summary>
		/// License updates go to UpdateActivation, with the JSON passed on untouched.
		/// </summary>
		public void UpdateLicense(string userDataJson)
		{
			_accountManager.UpdateActivation(userDataJson);
		}
	}
}
