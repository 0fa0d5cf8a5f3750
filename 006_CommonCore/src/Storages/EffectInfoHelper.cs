/*
 * Maps a filter type, an effect name and a parameter name to an effect kind and the type of its
 * extra data. Only a fixed set of combinations is recognized, and each one also requires the
 * effect name paired with its filter type. Any other input, such as an unlisted filter type, a
 * different effect name or an unlisted parameter, falls through to (Unknown, Unknown).
 */
using Common.Infrastructure.Enums;
using System;

namespace Common.Core.Storages
{
    public static class EffectInfoHelper
    {
        /// <summary>
        /// Возвращает информацию об эффекте
        /// </summary>
        /// <param name="filterType"></param>
        /// <param name="effectName"></param>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public static (EffectType, OptionalDataTypes) GetEffectInfo(FilterType filterType, string effectName, string paramName)
        {
            switch (filterType)
            {
                // All four curve channels, composite RGB and the single R, G and B channels, map
                // to the same ColorCurve buffer.
                case FilterType.HSL_Expert:
                    if (effectName == "MIPLCurveEffect")
                    {
                        switch (paramName)
                        {
                            case "RGB":
                            case "R":
                            case "G":
                            case "B":
                                return (EffectType.Buffer, OptionalDataTypes.ColorCurve);
                        }
                    }
                    break;
                // The two texture overlay filter versions differ only in the effect name they
                // require; both map "Texture" to Texture data.
                case FilterType.TextureOverlay:
                    if (effectName == "MIPLTextureOverlayEffect")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.Texture);
                        }
                    }
                    break;
                case FilterType.TextureOverlayv1:
                    if (effectName == "MIPLTextureOverlay_v1_Effect")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.Texture);
                        }
                    }
                    break;
                // LUTMapping, CommonRaw, SkyEnhancer and AugmentedSky all read their "Texture"
                // parameter as a 3D LUT image, not as a plain texture.
                case FilterType.LUTMapping:
                    if (effectName == "MIPLLUTMappingEffect")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.LUT3dImage);
                        }
                    }
                    break;
                case FilterType.CommonRaw:
                    if (effectName == "MIPLRawDevelopCommonEffectID")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.LUT3dImage);
                        }
                    }
                    break;
                case FilterType.SkyEnhancer:
                    if (effectName == "MIPLSkyReplacementEffect")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.LUT3dImage);
                        }
                    }
                    break;
                case FilterType.AugmentedSky:
                    if (effectName == "MIPLAugmentedSkyEffect")
                    {
                        switch (paramName)
                        {
                            case "Texture":
                                return (EffectType.Buffer, OptionalDataTypes.LUT3dImage);
                        }
                    }
                    break;
            }
            // The string comparisons are exact and case-sensitive, so for example "texture" or a
            // trailing space ends up here.
            return (EffectType.Unknown, OptionalDataTypes.Unknown);
        }
    }
}
