using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Consts;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using Common.Login.Models;
using Common.Login.ViewModels;
using Common.Web.DataModels;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Common.Web.Licensing;
using Sydalin4.MainContent.ViewModels;
using Unity;

namespace Sydalin4.Tests.Web
{
    /// <summary>
    /// The start's licence gate: MainContentViewModel.SetFirstViewLicenseAsync, which the main window
    /// awaits before onboarding and content, over the trial view's model and the account models.
    /// </summary>
    public class LicenseGateTests
    {
        private class LocalAccountServerUrls : Sydalin4OnlineUrls
        {
            public LocalAccountServerUrls(string root) => (UserAuthURL, UserInfoByLicense) = (root + "auth", root + "license");

            public override string UserAuthURL { get; }

            public override string UserInfoByLicense { get; }
        }

        /// <summary>
        /// The trial view is WPF; as NavigationModel shows it: a new trial view model whose check
        /// success ends it with true, and Close (continue trial) with false.
        /// </summary>
        private class TrialViewNavigation : INavigationModel
        {
            private TaskCompletionSource<bool> _result;

            public List<LoginViewModel> Shown { get; } = new List<LoginViewModel>();

            public event Action<object> CurrentViewChanged;
            public event Action<object> CurrentLeftPanelViewModelChanged;

            public Task<bool> ShowTrialViewAsync()
            {
                var result = _result = new TaskCompletionSource<bool>();
                Shown.Add(new LoginViewModel(() => result.TrySetResult(true), false));
                return result.Task;
            }

            public void Close() => _result.TrySetResult(false);

            public void SetFirstActivatedView() => throw new InvalidOperationException("The content opened behind the gate.");

            public void SetLoadAfterOnboardingState(bool state) => throw new InvalidOperationException();

            public void ChangePanelVisibilityOnModuleChanged() => throw new InvalidOperationException();

            public void ShowTutorialNotification() => throw new InvalidOperationException();
        }

        [Fact]
        public async Task The_start_waits_at_the_gate_until_the_account_server_confirms_a_membership()
        {
            // The local account server accepts the code GOOD-CODE-1 for a given e-mail, and then
            // confirms this device's membership.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var root = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/";
            probe.Stop();
            using var server = new HttpListener();
            server.Prefixes.Add(root);
            server.Start();
            var activated = false;
            var codes = new List<string>();
            _ = Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    var context = await server.GetContextAsync();
                    var form = System.Web.HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
                    string answer;
                    if (context.Request.Url.AbsolutePath == "/license")
                    {
                        codes.Add(form["serial"]);
                        activated = form["serial"] == "GOOD-CODE-1" && form["email"] == "user@example.com";
                        answer = activated ? "{\"status\":\"success\",\"result\":0}" : "{\"status\":\"success\",\"result\":1}";
                    }
                    else
                    {
                        answer = activated ? "{\"success\":true,\"token\":\"api\"}" : "{\"success\":false}";
                    }

                    context.Response.OutputStream.Write(System.Text.Encoding.UTF8.GetBytes(answer));
                    context.Response.Close();
                }
            });

            // Registered as the injection models do, in a container of the test's own.
            var urls = new LocalAccountServerUrls(root);
            using var container = TestProgram.Container.CreateChildContainer();
            container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
            container.RegisterInstance(new EvderiaAPIHelper(container.Resolve<IHardwareHelper>(), urls, null,
                                                            new SpecialWebHelper(urls), DispatchProxy.Create<IApplicationInfo, LicenseUserTests.DesktopAppInfo>(), null));
            container.RegisterInstance<IOnlineUrls>(urls);
            container.RegisterSingleton<UserData>();
            container.RegisterSingleton<ILicenseChecker, LicenseChecker>();
            container.RegisterSingleton<IAccountManager, AccountManager>();
            var navigation = new TrialViewNavigation();
            container.RegisterInstance<INavigationModel>(navigation);
            // The main content's constructor joins WPF parts; the gate reads these two.
            var mainContent = (MainContentViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainContentViewModel));
            typeof(MainContentViewModel).GetField("_navigationModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainContent, navigation);
            typeof(MainContentViewModel).GetField("_licenseChecker", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mainContent, container.Resolve<ILicenseChecker>());
            IOContainer.Init(container);
            try
            {
                var start = mainContent.SetFirstViewLicenseAsync();
                var trial = Assert.Single(navigation.Shown);
                Assert.True(NavigationManager.Instance.IsLockedByLicense);

                // A refused code and an empty e-mail (never sent) keep the gate shut.
                trial.Email = "user@example.com";
                trial.ActivationCode = "WRONG-CODE-1";
                Assert.False(await trial.SignInAsync());
                trial.Email = "";
                trial.ActivationCode = "GOOD-CODE-1";
                Assert.False(await trial.SignInAsync());
                Assert.Equal(new[] { "WRONG-CODE-1" }, codes);

                // Continuing the trial without the account page's say-so unlocks nothing: the trial view comes back.
                trial.ContinueTrialCommand.Execute();
                for (var i = 0; i < 100 && navigation.Shown.Count < 2; i++)
                {
                    await Task.Delay(50);
                }

                Assert.Equal(2, navigation.Shown.Count);
                Assert.False(start.IsCompleted);
                Assert.True(NavigationManager.Instance.IsLockedByLicense);

                trial = navigation.Shown[1];
                trial.Email = "user@example.com";
                trial.ActivationCode = "GOOD-CODE-1";
                Assert.True(await trial.SignInAsync());
                await start.WaitAsync(TimeSpan.FromSeconds(10));
                Assert.False(NavigationManager.Instance.IsLockedByLicense);
                Assert.True(container.Resolve<ILicenseChecker>().IsMembership);
            }
            finally
            {
                IOContainer.Init(TestProgram.Container);
                NavigationManager.Instance.UnLockByLicense();
                server.Stop();
            }
        }
    }
}
