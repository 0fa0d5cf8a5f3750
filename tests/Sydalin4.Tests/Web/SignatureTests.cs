/*
 * Checks how request forms are signed. Md5OfValues recomputes the expected signature independently
 * and is reused by AnalyticsTests. One test covers BuildRequestData's encoding, key order and
 * signature. The other covers the fields of the trial request. The constructor registers the
 * hardware helper, which the web helper resolves for machine ids.
 */
using System.Collections.Specialized;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using Common.Infrastructure.Interfaces;
using Common.Web.Constants;
using Common.Web.Helpers;
using Common.Web.Helpers.Hardware;
using Unity;

namespace Sydalin4.Tests.Web
{
    public class SignatureTests : IDisposable
    {
        private readonly ContainerScope _scope = new ContainerScope();

        // SpecialWebHelper resolves the hardware helper for its session token and machine ids.
        public SignatureTests()
        {
            _scope.Container.RegisterSingleton<IHardwareHelper, HardwareHelper>();
        }

        public void Dispose() => _scope.Dispose();

        /// <summary>The expected signature: MD5 (lower-case hex) of the raw values in order, then the shared key.</summary>
        internal static string Md5OfValues(NameValueCollection form)
        {
            var values = form.AllKeys.Where(k => k != "md5").Select(k => form[k]);
            var bytes = Encoding.UTF8.GetBytes(string.Concat(values) + SpecialConsts.MD5HashKey);
            // Convert.ToHexString yields upper-case hex, so it is lowered to match the form.
            return Convert.ToHexString(MD5.HashData(bytes)).ToLowerInvariant();
        }

        [Fact]
        public void A_request_is_signed_over_its_raw_values_in_order_and_any_change_of_value_changes_the_signature()
        {
            var data = new Dictionary<string, string> { { "email", "a b@x.com" }, { "serial", "K-1&2=3" }, { "appName", "Sydalin4" } };
            var request = SpecialWebHelper.BuildRequestData(data);

            // The space becomes '+', '@' becomes %40, and '&' and '=' become %26 and %3d. Case is
            // ignored because the hex digits may come in either case.
            Assert.StartsWith("email=a+b%40x.com&serial=K-1%262%3d3&appName=Sydalin4&md5=", request, StringComparison.OrdinalIgnoreCase);
            var form = HttpUtility.ParseQueryString(request);
            Assert.Equal(new[] { "email", "serial", "appName", "md5" }, form.AllKeys);
            Assert.Equal(Md5OfValues(form), form["md5"]);
            // A copied dictionary with the same entries yields the identical string, so the result
            // is deterministic.
            Assert.Equal(request, SpecialWebHelper.BuildRequestData(new Dictionary<string, string>(data)));

            var changed = new Dictionary<string, string>(data) { ["serial"] = "K-1&2=4" };
            var reordered = new Dictionary<string, string> { { "serial", "K-1&2=3" }, { "email", "a b@x.com" }, { "appName", "Sydalin4" } };
            var signature = form["md5"];
            Assert.NotEqual(signature, HttpUtility.ParseQueryString(SpecialWebHelper.BuildRequestData(changed))["md5"]);
            // Swapping two keys changes the joined string, so the signature depends on order as
            // well as on values.
            Assert.NotEqual(signature, HttpUtility.ParseQueryString(SpecialWebHelper.BuildRequestData(reordered))["md5"]);

            // An empty dictionary yields an empty string, with no md5 field.
            Assert.Equal(string.Empty, SpecialWebHelper.BuildRequestData(new Dictionary<string, string>()));
        }

        [Fact]
        public void The_trial_request_carries_the_machine_id_of_the_asked_method_empty_account_fields_and_the_signature()
        {
            var generator = SettingsHelper.Instance.GetLatestHwIdGenerationMethod();

            var form = HttpUtility.ParseQueryString(SpecialWebHelper.GetTrialRequestData("Sydalin4", generator));

            Assert.Equal(new[] { "address", "email", "userName", "appName", "serviceName", "md5" }, form.AllKeys);
            // The address is the 32-hex-digit machine id from the same generation method the
            // request was built with.
            Assert.Matches("^[0-9a-f]{32}$", form["address"]);
            Assert.Equal(_scope.Container.Resolve<IHardwareHelper>().GetHID(generator), form["address"]);
            Assert.Equal("", form["email"]);
            Assert.Equal("Sydalin4", form["appName"]);
            Assert.Equal(Md5OfValues(form), form["md5"]);
        }
    }
}
