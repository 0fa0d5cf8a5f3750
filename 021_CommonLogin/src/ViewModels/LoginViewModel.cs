using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics;
using Common.Login.DataModels;
using Common.Login.Interfaces;
using Common.Login.Models;
using Common.MVVM;
using Common.Web.Licensing;
using Common.WebBrowser.ViewModels;
using Prism.Commands;
using Unity;

namespace Common.Login.ViewModels
{
	/// <summary>
	/// The trial view's model: it asks the account server about the signed-in user and reports
	/// success only when the server confirms a membership; otherwise the trial view stays and asks
	/// again each time a user signs in, until the wait is cancelled (continue trial). Users sign in
	/// with an e-mail and activation code, or through the account pages, whose calls it passes to
	/// the account models.
	/// </summary>
	public class LoginViewModel : ObservableItem, ILoginWebClient, IActivationWebClient
	{
		private readonly Action _onCheckSuccess;
		private readonly ILicenseChecker _licenseChecker;
		private readonly IAccountManager _accountManager;
		private readonly AccountLoginModel _accountLoginModel;
		private readonly ActivationModel _activationModel;
		private string _email;
		private string _activationCode;

		public LoginViewModel(Action onCheckSuccess, bool isReview)
		{
			_onCheckSuccess = onCheckSuccess;
			_licenseChecker = IOContainer.Instance.Resolve<ILicenseChecker>();
			_accountManager = IOContainer.Instance.Resolve<IAccountManager>();
			_accountLoginModel = new AccountLoginModel(_accountManager);
			_activationModel = new ActivationModel(_accountManager);
			LoginPage = new WebViewModel(new LoginWebSettings(this));
			ActivationPage = new WebViewModel(new ActivationWebSettings(this));
			SignInCommand = new DelegateCommand(() => SignInAsync().DontAwaitLogError());
			// No account server has said the trial may go on, so navigation stays locked.
			ContinueTrialCommand = new DelegateCommand(() => _activationModel.ContinueTrial(false));
			CheckLicenseAsync().DontAwaitLogError();
		}

		public string Email
		{
			get => _email;
			set => SetProperty(ref _email, value);
		}

		public string ActivationCode
		{
			get => _activationCode;
			set => SetProperty(ref _activationCode, value);
		}

		public DelegateCommand SignInCommand { get; }

		public DelegateCommand ContinueTrialCommand { get; }

		/// <summary>
		/// The account pages (their addresses are unset, so they load nothing).
		/// </summary>
		public WebViewModel LoginPage { get; }

		public WebViewModel ActivationPage { get; }

		/// <summary>
		/// The account server checks the e-mail and code; a signed-in user then waits for the
		/// membership check like any other.
		/// </summary>
		public Task<bool> SignInAsync()
		{
			return _accountManager.LoginCNAsync(Email, ActivationCode);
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

		void ILoginWebClient.GetUserData(string param) => _accountLoginModel.Login(param);

		void ILoginWebClient.InitUserData(string param) => _accountManager.InitUserData(param);

		/// <summary>
		/// The page checks the e-mail itself; nothing here takes its answer.
		/// </summary>
		void ILoginWebClient.CheckEmail(string param)
		{
		}

		/// <summary>
		/// The page says whether navigation may unlock ("true"); anything else keeps it locked.
		/// </summary>
		void ILoginWebClient.ContinueTrial(string param) => _activationModel.ContinueTrial(bool.TryParse(param, out var canUnlock) && canUnlock);

		void IActivationWebClient.ContinueTrial(string param) => _activationModel.ContinueTrial(bool.TryParse(param, out var canUnlock) && canUnlock);

		void IActivationWebClient.SignOut() => _activationModel.SignOut();

		void IActivationWebClient.UpdateLicense(string userData) => _activationModel.UpdateLicense(userData);

		void IEvderiaWebClient.OpenUrlInWebBrowser(string userData) => UrlManager.Instance.OpenUrl(userData);

		void IEvderiaWebClient.OpenWebview(string url) => UrlManager.Instance.OpenUrl(url);

		/// <summary>
		/// The pages sit in the trial view, which sizes them and has no popup to close or page
		/// history to go back in.
		/// </summary>
		void IEvderiaWebClient.GetWindowSize(string param)
		{
		}

		void IEvderiaWebClient.ClosePopup(string param)
		{
		}

		void IEvderiaWebClient.NavigateBack()
		{
		}
	}
}
