using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Common.Core.Interfaces;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Interfaces;
using Common.Login.Models;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Common.Web.Licensing;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class LicenseUserTests
    {
        private class LocalAccountServerUrls : Sydalin4OnlineUrls
        {
            public LocalAccountServerUrls(string root) => UserAuthURL = LogOut = root;

            public override string UserAuthURL { get; }

            public override string LogOut { get; }
        }

        /// <summary>The edition facts of TestAppInfo, not run as a store package (that check calls Windows).</summary>
        public class DesktopAppInfo : DispatchProxy
        {
            private readonly IApplicationInfo _info = new TestAppInfo();

            protected override object Invoke(MethodInfo targetMethod, object[] args) =>
                targetMethod.Name == "get_IsWindowsStore" ? false : targetMethod.Invoke(_info, args);
        }

        [Fact]
        public async Task A_user_signed_in_by_the_page_is_paid_only_while_the_account_server_confirms_that_user()
        {
            // The local account server confirms the session "paid" only.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
            listener.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            var serving = Task.Run(async () =>
            {
                for (var i = 0; i < 3; i++)
                {
                    var context = await server.GetContextAsync();
                    var paid = context.Request.Headers["Authorization"] == "Bearer paid";
                    context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(paid ? "{\"success\":true,\"token\":\"api\"}" : "{\"success\":false}"));
                    context.Response.Close();
                }
            });

            // As the injection models register them: one UserData shared by the account manager and the licence checker.
            var urls = new LocalAccountServerUrls(root);
            using var scope = new ContainerScope();
            var container = scope.Container;
            container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
            container.RegisterInstance(new EvderiaAPIHelper(container.Resolve<IHardwareHelper>(), urls, null,
                                                            new SpecialWebHelper(urls), DispatchProxy.Create<IApplicationInfo, DesktopAppInfo>(), null));
            container.RegisterInstance<IOnlineUrls>(urls);
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();
            var checker = container.Resolve<ILicenseChecker>();
            var accountManager = container.Resolve<IAccountManager>();
            var page = new AccountLoginModel(accountManager);
            var users = new List<string>();
            var logOuts = 0;
            checker.UserChanged += users.Add;
            checker.UserLogOut += () => logOuts++;

            // A page answer without a token or an activation code signs nobody in.
            Assert.False(accountManager.Login("{\"email\":\"user@example.com\"}"));
            Assert.False(accountManager.Login("not json"));
            Assert.False(checker.IsUserExist);

            var externalLogin = accountManager.WaitForExternalLogin();
            page.Login("{\"email\":\"user@example.com\",\"userToken\":\"paid\"}");
            Assert.True(await externalLogin);
            Assert.True(checker.IsUserExist);
            Assert.Equal(new[] { "paid" }, users);
            Assert.False(checker.IsMembership);
            await checker.GetUserAuthResultAsync();
            Assert.True(checker.IsMembership);

            // Another user is not paid by the first one's answer, and a refusal keeps the trial.
            page.Login("{\"userToken\":\"refused\"}");
            Assert.False(checker.IsMembership);
            await checker.GetUserAuthResultAsync();
            Assert.False(checker.IsMembership);
            Assert.True(checker.IsTrial);

            // Continuing the trial ends the wait for a sign-in unsigned.
            externalLogin = accountManager.WaitForExternalLogin();
            accountManager.CancelExternalLoginWaiting();
            Assert.False(await externalLogin);

            Assert.True(accountManager.GetCanSignOut());
            await accountManager.SignOut();
            Assert.False(checker.IsUserExist);
            Assert.Equal(1, logOuts);
            Assert.False(accountManager.GetCanSignOut());
            await serving.WaitAsync(TimeSpan.FromSeconds(5));
        }
    }
}
