/*
 * Lets the password-change notification finish the change by delegating to the IAccountManager
 * given at construction; it keeps no other state.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Login.Models
{
	public class ChangePasswordNotificationModel
	{
		private readonly IAccountManager _accountManager;

		public ChangePasswordNotificationModel(IAccountManager accountManager)
		{
			_accountManager = accountManager.OrThrowIfNull(nameof(accountManager));
		}

		public void FinishPasswordChange()
		{
			_accountManager.FinishPasswordChange();
		}
	}
}
