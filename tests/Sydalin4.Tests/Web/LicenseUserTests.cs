/*
 * Tests the cloud token provider and the sign-in path of the licence checker. DispatchProxy
 * classes implement the interfaces the code under test needs. DesktopAppInfo forwards to
 * TestAppInfo but reports that the app is not a store package. WaitingAccount acts as a signed-in
 * ILicenseChecker whose token requests stay pending until the test answers them. That lets the
 * first test sign out between a token request and its answer. The second test wires the real
 * helpers in a container with one shared UserData, feeds page answers to the login view model and
 * checks that a refusing account server leaves the user in the trial.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common.Core.Interfaces;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Logics;
using Common.Login.Interfaces;
using Common.Login.Models;
using Common.Login.ViewModels;
using Common.Web.Cloud.DataModels;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Common.Web.Licensing;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class LicenseUserTests
    {
        /// <summary>
        /// Points both the auth and the log-out addresses at the local listener.
        /// </summary>
        private class LocalAccountServerUrls : Sydalin4OnlineUrls
        {
            /// <summary>
            /// The chained assignment gives both properties the same root.
            /// </summary>
            public LocalAccountServerUrls(string root) => UserAuthURL = LogOut = root;

            public override string UserAuthURL { get; }

            public override string LogOut { get; }
        }

        /// <summary>The edition facts of TestAppInfo, not run as a store package (that check calls Windows).</summary>
        public class DesktopAppInfo : DispatchProxy
        {
            private readonly IApplicationInfo _info = new TestAppInfo();

            /// <summary>
            /// A property getter reaches a DispatchProxy as a method named get_ plus the property
            /// name, so only IsWindowsStore is answered here.
            /// </summary>
            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.Name == "get_IsWindowsStore" ? false : targetMethod.Invoke(_info, args);
        }

        /// <summary>A signed-in user whose token requests wait until the test answers them.</summary>
        public class WaitingAccount : DispatchProxy
        {
            /// <summary>
            /// Raised by SignOut, so anything that subscribed through add_UserLogOut sees the
            /// sign-out.
            /// </summary>
            public event Action UserLogOut;
            /// <summary>
            /// One pending completion source per GetUserAuthResultAsync call, answered in first-in,
            /// first-out order.
            /// </summary>
            public readonly Queue<TaskCompletionSource<WebApiResult<UserAuthDataModel>>> Requests = new();

            public void SignOut() => UserLogOut?.Invoke();

            /// <summary>
            /// Completes the oldest pending request with a successful result that expires in 3600
            /// seconds; with nothing pending, Dequeue throws InvalidOperationException.
            /// </summary>
            public void Answer(string token) => Requests.Dequeue().SetResult(new WebApiResult<UserAuthDataModel>
            {
                HttpStatusCode = HttpStatusCode.OK,
                Data = new UserAuthDataModel { IsSuccessful = true, Token = token, ExpiresIn = 3600 }
            });

            protected override object Invoke(MethodInfo targetMethod, object[] args)
            {
                switch (targetMethod.Name)
                {
                    // Only subscription is handled; remove_UserLogOut and every other unlisted
                    // member fall through to the default below.
                    case "add_UserLogOut": UserLogOut += (Action)args[0]; return null;
                    case "get_IsUserExist": return true;
                    case "GetUserAuthResultAsync":
                        var request = new TaskCompletionSource<WebApiResult<UserAuthDataModel>>();
                        Requests.Enqueue(request);
                        return request.Task;
                }
                // Value-type returns get their zero value, so IsMembership and similar flags read
                // false; reference types and void get null.
                return targetMethod.ReturnType.IsValueType && targetMethod.ReturnType != typeof(void)
                    ? Activator.CreateInstance(targetMethod.ReturnType) : null;
            }
        }

        /// <summary>
        /// Builds an unsigned token: a header with alg "none" and a payload with sub, iat set to
        /// now and exp one hour later, both base64url (padding trimmed, '+' and '/' replaced),
        /// followed by a literal "sig" part.
        /// </summary>
        private static string Jwt(string user)
        {
            var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            string Part(string json) => Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            return Part("{\"alg\":\"none\"}") + "." + Part($"{{\"sub\":\"{user}\",\"iat\":{now},\"exp\":{now + 3600}}}") + ".sig";
        }

        [Fact]
        public async Task A_cloud_token_asked_for_before_a_sign_out_is_not_kept_for_the_next_user()
        {
            var folder = Path.Combine(Path.GetTempPath(), "tp-" + Guid.NewGuid().ToString("N"));
            var checker = DispatchProxy.Create<ILicenseChecker, WaitingAccount>();
            // The proxy is itself the WaitingAccount, so the test can reach its queue and its
            // SignOut.
            var account = (WaitingAccount)(object)checker;
            var provider = new TokenProvider(checker, FolderPaths.In(folder));
            try
            {
                // The token request stays pending in the queue until Answer is called.
                var first = provider.GetTokenAsync();
                account.SignOut();
                // The answer for the signed-out user arrives only after the sign-out.
                account.Answer(Jwt("old"));
                await first;

                var second = provider.GetTokenAsync();
                // Exactly one pending request shows the provider asked again instead of reusing
                // the old user's token.
                Assert.Single(account.Requests);
                var newToken = Jwt("new");
                account.Answer(newToken);
                Assert.Equal(newToken, await second);
            }
            finally
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }

        [Fact]
        public async Task A_user_signed_in_on_the_trial_views_page_stays_in_the_trial_while_the_account_server_refuses()
        {
            // The local account server refuses every request, as a licence server stand-in does.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            _ = Task.Run(async () =>
            {
                // Every request gets the same refusing body, whatever its path.
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes("{\"success\":false}"));
                    context.Response.Close();
                }
            });

            // As the injection models register them: one UserData shared by the account manager and the licence checker.
            var urls = new LocalAccountServerUrls(root);
            using var scope = new ContainerScope();
            var container = scope.Container;
            container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
            // The API helper, its web helper and the registered URLs all point at the local
            // listener.
            container.RegisterInstance(new EvderiaAPIHelper(container.Resolve<IHardwareHelper>(), urls, null,
                                                            new SpecialWebHelper(urls), DispatchProxy.Create<IApplicationInfo, DesktopAppInfo>(), null));
            container.RegisterInstance<IOnlineUrls>(urls);
            // One UserData instance is shared by the licence checker and the account manager.
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();
            var checker = container.Resolve<ILicenseChecker>();
            var accountManager = container.Resolve<IAccountManager>();
            var users = new List<string>();
            // The list records the value passed with each UserChanged, which here is the page's
            // token.
            checker.UserChanged += users.Add;
            // The trial view's model, as the trial view makes it: its sign-in page hands it the account.
            ILoginWebClient page = new LoginViewModel(null, false);

            // A page answer without a token or an activation code signs nobody in.
            page.GetUserData("{\"email\":\"user@example.com\"}");
            page.GetUserData("not json");
            // Neither the answer without a token nor the non-JSON answer created a user.
            Assert.False(checker.IsUserExist);

            page.GetUserData("{\"email\":\"user@example.com\",\"userToken\":\"token\"}");
            // The answer with a userToken signs in once, reporting "token".
            Assert.Equal(new[] { "token" }, users);
            // The refused request leaves no membership, so the user stays in the trial and batch
            // processing stays disabled.
            await checker.GetUserAuthResultAsync();
            Assert.False(checker.IsMembership);
            Assert.True(checker.IsTrial);
            Assert.False(ApplicationHelper.IsEnabled(PermissionEnum.Batch));

            // The external login wait is cancelled before signing out, and the user is gone
            // afterwards.
            accountManager.CancelExternalLoginWaiting();
            await accountManager.SignOut();
            Assert.False(checker.IsUserExist);
        }
    }
}
