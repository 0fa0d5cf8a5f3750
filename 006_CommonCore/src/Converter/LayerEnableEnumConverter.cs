using Common.Infrastructure.Enums;

namespace Common.Core.Converter
{
    /// <summary>
    /// Maps a layer's enabled state to the engine's on/off flag and gives the state a toggle leads to.
    /// </summary>
    public static class LayerEnableEnumConverter
    {
        public static bool ConvertToBool(LayerEnabledEnum layerEnabled)
        {
            switch (layerEnabled)
            {
                case LayerEnabledEnum.Enable:
                case LayerEnabledEnum.Enabled:
                case LayerEnabledEnum.True:
                case LayerEnabledEnum.Normal:
                case LayerEnabledEnum.Active:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// An enabled layer is switched off; a layer above the current one goes to DisabledForBackward.
        /// </summary>
        public static LayerEnabledEnum ChangeEnabledConvert(LayerEnabledEnum layerEnabled, bool isNextLayer)
        {
            if (!ConvertToBool(layerEnabled))
            {
                return LayerEnabledEnum.Enabled;
            }

            return isNextLayer ? LayerEnabledEnum.DisabledForBackward : LayerEnabledEnum.Disabled;
        }
    }
}
