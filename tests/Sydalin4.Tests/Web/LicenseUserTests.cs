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
            container.RegisterInstance(new EvderiaAPIHelper(container.Resolve<IHardwareHelper>(), urls, null,
                                                            new SpecialWebHelper(urls), DispatchProxy.Create<IApplicationInfo, DesktopAppInfo>(), null));
            container.RegisterInstance<IOnlineUrls>(urls);
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();
            var checker = container.Resolve<ILicenseChecker>();
            var accountManager = container.Resolve<IAccountManager>();
            var users = new List<string>();
            checker.UserChanged += users.Add;
            // The trial view's model, as the trial view makes it: its sign-in page hands it the account.
            ILoginWebClient page = new LoginViewModel(null, false);

            // A page answer without a token or an activation code signs nobody in.
            page.GetUserData("{\"email\":\"user@example.com\"}");
            page.GetUserData("not json");
            Assert.False(checker.IsUserExist);

            page.GetUserData("{\"email\":\"user@example.com\",\"userToken\":\"token\"}");
            Assert.Equal(new[] { "token" }, users);
            await checker.GetUserAuthResultAsync();
            Assert.False(checker.IsMembership);
            Assert.True(checker.IsTrial);
            Assert.False(ApplicationHelper.IsEnabled(PermissionEnum.Batch));

            accountManager.CancelExternalLoginWaiting();
            await accountManager.SignOut();
            Assert.False(checker.IsUserExist);
        }
    }
}
