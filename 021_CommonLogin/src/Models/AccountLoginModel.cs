/*
 * Thin model that passes login and password-change completion straight to the IAccountManager it
 * receives at construction; it holds no other state.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Extensions;

namespace Common.Login.Models
{
	public class AccountLoginModel
	{
		private readonly IAccountManager _accountManager;

		public AccountLoginModel(IAccountManager accountManager)
		{
			_accountManager = accountManager.OrThrowIfNull(nameof(accountManager));
		}

		/// <summary>
		/// jsonData is passed on without being parsed here.
		/// </summary>
		public void Login(string jsonData)
		{
			_accountManager.Login(jsonData);
		}

		public void FinishPasswordChange()
		{
			_accountManager.FinishPasswordChange();
		}
	}
}
