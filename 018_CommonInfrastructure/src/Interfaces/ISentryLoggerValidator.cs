namespace Common.Infrastructure.Interfaces
{
    public interface ISentryLoggerValidator
    {
        /// <summary>
        /// Validates that current Sentry logger corresponds to user.
        /// </summary>
        /// <param name="isLoggedIn">User is logged in.</param>
        /// <param name="userToken">User login token.</param>
        /// <param name="isSentrySupported">
        /// Indicates that Sentry loger supports the current user (for Beta users would be <c>false</c>).
        /// </param>
        void CheckValidSentryLogger(bool isLoggedIn, string userToken, bool isSentrySupported);
    }
}
