/*
 * Uses the same registry lookup as the base model, pointed at a different host key.
 */
namespace Common.Plugin.Models
{
    internal class PsElementsPluginModel : PhotoshopPluginModel
    {
        protected override string HostRegistryPath => @"SOFTWARE\Adobe\Photoshop Elements";
    }
}
