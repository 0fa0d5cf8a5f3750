/*
 * Plugin kinds: None is 0 and the default, then two named values follow at 1 and 2.
 */
namespace Common.Infrastructure.Enums.Plugin
{
    public enum PluginEnum{None, Photoshop, Lightroom}
}
