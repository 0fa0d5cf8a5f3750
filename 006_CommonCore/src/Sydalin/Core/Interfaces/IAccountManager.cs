/*
 * Declares the account session contract, from login with JSON data and activation updates to
 * sign-out, plus an awaitable external login with a separate cancel call.
 */
using System.Threading.Tasks;
using Common.Core.Models;

namespace Sydalin.Core.Interfaces
{
    public interface IAccountManager
    {
        bool Login(string jsonData);
        Task SignOut();
        bool GetCanSignOut();
        void ContinueTrial(bool canUnlockNavigation);
        void FinishPasswordChange();
        Task UpdateActivation(string userDataJson);
        Task CloseAppIfOfflineAsync(string message);
        Task<bool> WaitForExternalLogin();
        void CancelExternalLoginWaiting();
    }
}
