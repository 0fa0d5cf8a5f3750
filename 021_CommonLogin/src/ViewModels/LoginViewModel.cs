using System;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.MVVM;
using Common.Web.Licensing;
using Unity;

namespace Common.Login.ViewModels
{
	/// <summary>
	/// The trial view's model: it asks the account server about the signed-in user and reports
	/// success only when the server confirms a membership; otherwise the trial view stays.
	/// </summary>
	public class LoginViewModel : ObservableItem
	{
		private readonly Action _onCheckSuccess;
		private readonly ILicenseChecker _licenseChecker;

		public LoginViewModel(Action onCheckSuccess, bool isReview)
		{
			_onCheckSuccess = onCheckSuccess;
			_licenseChecker = IOContainer.Instance.Resolve<ILicenseChecker>();
			CheckLicenseAsync().DontAwaitLogError();
		}

		private async Task CheckLicenseAsync()
		{
			await _licenseChecker.GetUserAuthResultAsync().ConfigureAwait(true);
			if (_licenseChecker.IsMembership)
			{
				_onCheckSuccess?.Invoke();
			}
		}
	}
}
