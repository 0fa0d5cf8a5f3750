using System;
using System.IdentityModel.Tokens.Jwt;
using System.Threading.Tasks;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Cloud.DataModels;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Unity;

namespace Common.Web.Licensing
{
    /// <summary>
    /// Asks the account server about the signed-in user (the UserData the container shares with the
    /// account manager, which signs users in and out). Paid state holds only after the server
    /// answered with success for the current user (the session token, or the activation code of a
    /// user activated by code alone); a refusal, a failed request or no user leaves the application
    /// unpaid.
    /// </summary>
    public class LicenseChecker : ILicenseChecker
    {
        private static readonly Lazy<ILicenseChecker> _instance = new Lazy<ILicenseChecker>(() => IOContainer.Instance.Resolve<ILicenseChecker>());

        private readonly EvderiaAPIHelper _evderiaApiHelper;
        private readonly IOnlineUrls _onlineUrls;
        private readonly UserData _userData;
        private string _confirmedUser;

        public static ILicenseChecker Instance => _instance.Value;

        public LicenseChecker(EvderiaAPIHelper evderiaApiHelper, IOnlineUrls onlineUrls, UserData userData)
        {
            _evderiaApiHelper = evderiaApiHelper;
            _onlineUrls = onlineUrls;
            _userData = userData;
        }

        public event Action UserLogOut;

        public event Action<string> UserChanged;

        public event Action LicenseStateChanged;

        public bool IsMembership => IsUserExist && _confirmedUser == CurrentUser;

        public bool IsTrial => !IsMembership;

        public bool IsFreemium => !IsMembership;

        public bool IsUserExist => !string.IsNullOrEmpty(CurrentUser);

        private string CurrentUser => string.IsNullOrEmpty(_userData.UserToken) ? _userData.ActivationCode : _userData.UserToken;

        /// <summary>
        /// A token that is a JWT must not have expired; other tokens count while present.
        /// </summary>
        public bool HasValidUserToken
        {
            get
            {
                if (string.IsNullOrEmpty(_userData.UserToken))
                {
                    return false;
                }

                var handler = new JwtSecurityTokenHandler();
                if (!handler.CanReadToken(_userData.UserToken))
                {
                    return true;
                }

                var validTo = handler.ReadJwtToken(_userData.UserToken).ValidTo;
                return validTo == DateTime.MinValue || validTo > DateTime.UtcNow;
            }
        }

        public void RaiseUserChanged()
        {
            UserChanged?.Invoke(_userData.UserToken);
            LicenseStateChanged?.Invoke();
        }

        public void RaiseUserLogOut()
        {
            UserLogOut?.Invoke();
            LicenseStateChanged?.Invoke();
        }

        public string GetUserToken()
        {
            return _userData.UserToken;
        }

        public Task<bool> GetIsOnlineAsync()
        {
            return SpecialWebHelper.IsOnlineAsync(_onlineUrls.UserAuthURL);
        }

        /// <summary>
        /// The server's answer also sets the paid state: only a successful answer confirms it.
        /// </summary>
        public async Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync()
        {
            if (!IsUserExist)
            {
                SetConfirmedUser(null);
                return null;
            }

            var user = CurrentUser;
            try
            {
                var result = await _evderiaApiHelper.GetUserAuthResultAsync(_userData);
                SetConfirmedUser(result?.Data?.IsSuccessful == true ? user : null);
                return result;
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                SetConfirmedUser(null);
                return null;
            }
        }

        public async Task<UserAuthDataModel> GetUserApiTokenAsync()
        {
            var result = await GetUserAuthResultAsync();
            return result?.Data;
        }

        public async Task<CloudAuthDataModel> GetCloudApiTokenAsync()
        {
            var auth = await GetUserApiTokenAsync();
            if (auth == null)
            {
                return null;
            }

            return new CloudAuthDataModel
            {
                IsSuccessful = auth.IsSuccessful,
                Token = auth.Token,
                ExpiresIn = auth.ExpiresIn,
                ExpiresAt = auth.ExpiresAt
            };
        }

        public Task UpdateUserExtensionsLicenseDataAsync()
        {
            return GetUserAuthResultAsync();
        }

        private void SetConfirmedUser(string user)
        {
            if (_confirmedUser != user)
            {
                _confirmedUser = user;
                LicenseStateChanged?.Invoke();
            }
        }
    }
}
