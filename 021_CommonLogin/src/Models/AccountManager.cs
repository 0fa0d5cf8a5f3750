using System;
using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.DataModels;
using Common.Web.Enums;
using Common.Web.Helpers;
using Common.Web.Licensing;
using Newtonsoft.Json;
using Unity;

namespace Common.Login.Models
{
	/// <summary>
	/// Signs users in and out. The signed-in user is the UserData the container shares with the
	/// licence checker; a user signed in here is paid only once the account server confirms them there.
	/// </summary>
	public class AccountManager : IAccountManager
	{
		private readonly UserData _userData;
		private readonly EvderiaAPIHelper _evderiaApiHelper;
		private readonly ILicenseChecker _licenseChecker;
		private UserData _initialUserData;
		private TaskCompletionSource<bool> _externalLogin = new TaskCompletionSource<bool>();

		public AccountManager(UserData userData, EvderiaAPIHelper evderiaApiHelper, ILicenseChecker licenseChecker)
		{
			_userData = userData;
			_evderiaApiHelper = evderiaApiHelper;
			_licenseChecker = licenseChecker;
		}

		/// <summary>
		/// The page's JSON carries the account's fields (email, userToken, activationCode, hash);
		/// without a token or an activation code nobody is signed in.
		/// </summary>
		public bool Login(string jsonData)
		{
			var userData = ParseUserData(jsonData);
			if (userData == null)
			{
				return false;
			}

			SetUser(userData);
			return true;
		}

		/// <summary>
		/// As with the page's data, without an e-mail or an activation code nobody is signed in (the
		/// server is not asked); the user is the one the caller named, once the server accepts the code.
		/// </summary>
		public async Task<bool> LoginCNAsync(string email, string activationCode)
		{
			if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(activationCode))
			{
				return false;
			}

			var result = await _evderiaApiHelper.GetChineseActivationUserDataAsync(email, activationCode);
			if (result?.Status != RequestInfoStatusEnum.Success || result.ResultCode != ChineseKeyStatusEnum.Valid)
			{
				Log.Warning($"Activation refused: {result?.ResultCode}");
				return false;
			}

			SetUser(new UserData { Email = email, ActivationCode = activationCode });
			return true;
		}

		public bool LoginWithInitialUserData()
		{
			if (_initialUserData == null)
			{
				return false;
			}

			SetUser(_initialUserData);
			return true;
		}

		/// <summary>
		/// The licences are shown by the page that asks for them; the token alone signs the user in.
		/// </summary>
		public bool LoginByToken(string token, bool showLicenses)
		{
			if (string.IsNullOrEmpty(token))
			{
				return false;
			}

			SetUser(new UserData { UserToken = token });
			return true;
		}

		public void InitUserData(string jsonData)
		{
			_initialUserData = ParseUserData(jsonData);
		}

		/// <summary>
		/// The server is told first; the user is signed out here even when it cannot be reached.
		/// </summary>
		public async Task SignOut()
		{
			try
			{
				await _evderiaApiHelper.LogOutUserAsync(_userData);
			}
			catch (Exception ex)
			{
				Log.Error(ex);
			}

			new UserData().CopyTo(_userData);
			_licenseChecker.RaiseUserLogOut();
		}

		public bool GetCanSignOut()
		{
			return _licenseChecker.IsUserExist;
		}

		/// <summary>
		/// The trial view closes and the sign-in wait ends. Locked modules unlock only when the
		/// caller says navigation may; a membership still needs the account server's confirmation.
		/// </summary>
		public void ContinueTrial(bool canUnlockNavigation)
		{
			CancelExternalLoginWaiting();
			if (canUnlockNavigation)
			{
				NavigationManager.Instance.UnLockByLicense();
			}

			IOContainer.Instance.Resolve<INavigationModel>().Close();
		}

		/// <summary>
		/// The account server is asked again about the user whose password changed.
		/// </summary>
		public void FinishPasswordChange()
		{
			_licenseChecker.GetUserAuthResultAsync().DontAwaitLogError();
		}

		/// <summary>
		/// The bought licence counts once the account server confirms it.
		/// </summary>
		public async Task UpdateActivation(string userDataJson)
		{
			var userData = ParseUserData(userDataJson);
			if (userData != null)
			{
				SetUser(userData);
			}

			await _licenseChecker.GetUserAuthResultAsync();
		}

		/// <summary>
		/// No setting holds the force-exit key, so an offline application is only logged, not closed.
		/// </summary>
		public async Task CloseAppIfOfflineAsync(string message)
		{
			if (!await _licenseChecker.GetIsOnlineAsync())
			{
				Log.Warning(message);
			}
		}

		public Task<bool> WaitForExternalLogin()
		{
			return _externalLogin.Task;
		}

		public void CancelExternalLoginWaiting()
		{
			EndExternalLoginWaiting(false);
		}

		/// <summary>
		/// No protocol activation reaches this manager, so the token is the signed-in account's.
		/// </summary>
		public string GetSocToken()
		{
			return _userData.UserToken;
		}

		private static UserData ParseUserData(string jsonData)
		{
			try
			{
				var userData = string.IsNullOrEmpty(jsonData) ? null : JsonConvert.DeserializeObject<UserData>(jsonData);
				return string.IsNullOrEmpty(userData?.UserToken) && string.IsNullOrEmpty(userData?.ActivationCode) ? null : userData;
			}
			catch (JsonException ex)
			{
				Log.Error(ex);
				return null;
			}
		}

		private void SetUser(UserData userData)
		{
			userData.HardwareInfoGenerator ??= SettingsHelper.Instance.GetLatestHwIdGenerationMethod();
			userData.CopyTo(_userData);
			_licenseChecker.RaiseUserChanged();
			EndExternalLoginWaiting(true);
		}

		/// <summary>
		/// A new wait starts before the waiters resume, so one that waits again waits for the next user.
		/// </summary>
		private void EndExternalLoginWaiting(bool isLoggedIn)
		{
			var externalLogin = _externalLogin;
			_externalLogin = new TaskCompletionSource<bool>();
			externalLogin.TrySetResult(isLoggedIn);
		}
	}
}
