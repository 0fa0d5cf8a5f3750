using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Interface for account manager.
    /// </summary>
    public interface IAccountManager
    {
        /// <summary>
        /// Login user.
        /// </summary>
        /// <param name="jsonData">json with user data.</param>
        /// <returns>True - if operation completed.</returns>
        public bool Login(string jsonData);

        /// <summary>
        /// Login in China region
        /// </summary>
        /// <param name="email">Email.</param>
        /// <param name="activationCode">Activation code.</param>
        /// <returns>True if login successful.</returns>
        Task<bool> LoginCNAsync(string email, string activationCode);

        /// <summary>
        /// Login with existing account data.
        /// </summary>
        /// <returns>True - if operation completed.</returns>
        public bool LoginWithInitialUserData();

        /// <summary>
        /// Login using token
        /// </summary>
        /// <param name="token">Token.</param>
        /// <param name="showLicenses">Sets if user licenses must be shown or not.</param>
        /// <returns>True - if operation completed.</returns>
        bool LoginByToken(string token, bool showLicenses);

        /// <summary>
        /// Init user data.
        /// </summary>
        /// <param name="jsonData">User data json.</param>
        public void InitUserData(string jsonData);

        /// <summary>
        /// Sign out.
        /// </summary>
        /// <returns>Task.</returns>
        public Task SignOut();

        /// <summary>
        /// Gets whether sign out is possible.
        /// </summary>
        /// <returns>True - SignOut enable.</returns>
        public bool GetCanSignOut();

        /// <summary>
        /// Start app trial version.
        /// </summary>
        /// <param name="canUnlockNavigation">Can unlock tabs (exports, presets, gallery).</param>
        public void ContinueTrial(bool canUnlockNavigation);

        /// <summary>
        /// Finish changing password.
        /// </summary>
        public void FinishPasswordChange();

        /// <summary>
        /// Update user data when user bought license.
        /// </summary>
        /// <param name="userDataJson">Json with activation data.</param>
        Task UpdateActivation(string userDataJson);

        /// <summary>
        /// Closes application when user internet connection is lost and force exit is in settings.
        /// For force exit settings must contain key ApplicationSettings.IsForceExitWithNoInternetKey = true.
        /// </summary>
        /// <param name="message">Message with cause to close the application.</param>
        /// <returns>Task</returns>
        Task CloseAppIfOfflineAsync(string message);

        /// <summary>
        /// Waits for user to appear in account manager.
        /// </summary>
        /// <returns>True if operation completed successfully, false if cancelled.</returns>
        Task<bool> WaitForExternalLogin();

        /// <summary>
        /// Cancels waiting for user login. 
        /// This is used when the login process is interrupted.
        /// </summary>
        void CancelExternalLoginWaiting();

        /// <summary>
        /// Gets the Soc token from the application's URI protocol activation or,
        /// if not available, from the last saved account credentials.
        /// </summary>
        string GetSocToken();
    }
}
