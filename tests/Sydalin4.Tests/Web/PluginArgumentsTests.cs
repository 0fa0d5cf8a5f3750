/*
 * Each case builds a PluginHelper from a command line and compares the chosen host, plug-in mode
 * and silent start. Plug-in mode is expected exactly when the host is not Standalone.
 */
using Common.Plugin;
using Common.Plugin.Enums;

namespace Sydalin4.Tests.Web
{
    public class PluginArgumentsTests
    {
        [Fact]
        public void A_host_argument_starts_plug_in_mode_for_that_host_and_none_means_standalone()
        {
            // The cases cover a host argument among others, a lower-case host together with
            // -Standalone, no arguments at all, and "-exec install" as a silent standalone start.
            var cases = new (string[] Args, PluginEnum Plugin, bool IsSilent)[]
            {
                (new[] { "Sydalin4.exe", "-Photoshop", "C:\\img.tif" }, PluginEnum.Photoshop, false),
                (new[] { "Photoshop", "-photoshop", "-Standalone" }, PluginEnum.Standalone, false),
                (null, PluginEnum.Standalone, false),
                (new[] { "-exec", "install" }, PluginEnum.Standalone, true),
            };
            foreach (var c in cases)
            {
                var arguments = new PluginHelper(c.Args);
                Assert.Equal((c.Plugin, c.Plugin != PluginEnum.Standalone, c.IsSilent),
                    (arguments.CurrentPlugin, arguments.IsPluginMode, arguments.IsSilentStart));
            }
        }
    }
}
