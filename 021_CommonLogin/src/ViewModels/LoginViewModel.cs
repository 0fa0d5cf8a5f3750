using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.MVVM;
using Common.Web.Licensing;
using Unity;

namespace Common.Login.ViewModels
{
	/// <summary>
	/// The trial view's model: it asks the account server about the signed-in user and reports
	/// success only when the server confirms a membership; otherwise the trial view stays and asks
	/// again each time a user signs in, until the wait is cancelled (continue trial).
	/// </summary>
	public class LoginViewModel : ObservableItem
	{
		private readonly Action _onCheckSuccess;
		private readonly ILicenseChecker _licenseChecker;
		private readonly IAccountManager _accountManager;

		public LoginViewModel(Action onCheckSuccess, bool isReview)
		{
			_onCheckSuccess = onCheckSuccess;
			_licenseChecker = IOContainer.Instance.Resolve<ILicenseChecker>();
			_accountManager = IOContainer.Instance.Resolve<IAccountManager>();
			CheckLicenseAsync().DontAwaitLogError();
		}

		private async Task CheckLicenseAsync()
		{
			await _licenseChecker.GetUserAuthResultAsync().ConfigureAwait(true);
			while (!_licenseChecker.IsMembership && await _accountManager.WaitForExternalLogin().ConfigureAwait(true))
			{
				await _licenseChecker.GetUserAuthResultAsync().ConfigureAwait(true);
			}

			if (_licenseChecker.IsMembership)
			{
				_onCheckSuccess?.Invoke();
			}
		}
	}
}
