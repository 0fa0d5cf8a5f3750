using System;
using System.Threading.Tasks;
using Common.Infrastructure.Interfaces;
using Common.Web.Cloud.DataModels;

namespace Common.Web.Licensing
{
    /// <summary>
    /// The signed-in user and the licence state the account server confirmed for them.
    /// </summary>
    public interface ILicenseChecker : ILicenseState
    {
        event Action UserLogOut;

        /// <summary>
        /// Raised with the new user's token.
        /// </summary>
        event Action<string> UserChanged;

        /// <summary>
        /// Raised when the paid state may have changed: another user is signed in, the user is
        /// signed out, or the server's answer confirms the current user or no longer does.
        /// </summary>
        event Action LicenseStateChanged;

        bool IsTrial { get; }

        bool IsFreemium { get; }

        bool IsUserExist { get; }

        bool HasValidUserToken { get; }

        /// <summary>
        /// Called by the account manager once another user is signed in.
        /// </summary>
        void RaiseUserChanged();

        /// <summary>
        /// Called by the account manager once the user is signed out.
        /// </summary>
        void RaiseUserLogOut();

        string GetUserToken();

        Task<bool> GetIsOnlineAsync();

        Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync();

        Task<UserAuthDataModel> GetUserApiTokenAsync();

        Task<CloudAuthDataModel> GetCloudApiTokenAsync();

        Task UpdateUserExtensionsLicenseDataAsync();
    }
}
