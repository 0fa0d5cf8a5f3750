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

        bool IsTrial { get; }

        bool IsFreemium { get; }

        bool IsUserExist { get; }

        bool HasValidUserToken { get; }

        string GetUserToken();

        Task<bool> GetIsOnlineAsync();

        Task<WebApiResult<UserAuthDataModel>> GetUserAuthResultAsync();

        Task<UserAuthDataModel> GetUserApiTokenAsync();

        Task<CloudAuthDataModel> GetCloudApiTokenAsync();

        Task UpdateUserExtensionsLicenseDataAsync();
    }
}
