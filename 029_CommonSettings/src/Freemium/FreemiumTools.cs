/*
 * Names freemium tools. None comes first and takes 0, the default, and every other member's number
 * follows its position, so inserting or reordering members shifts the numbers of those after it.
 */
namespace Common.Settings.Freemium
{
    public enum FreemiumTools
    {
        None,
        EnhanceAI,
        SkyAI,
        StructureAI,
        RelightAI,
        ColorTransfer,
        Toning,
        Matte,
        NeonGlow,
        Mystical,
        Glow,
        Blur,
        FilmGrain,
        Sunrays,
        Landscape,
        TwilightEnhancerAI,
        AtmosphereAI,
        WaterEnhancerAI,
        StudioLight,
        PortraitBokehAI,
        FaceAI,
        SkinAI,
        BodyAI,
        Supercontrast,
        ColorHarmony,
        NoiselessAI,
        SupersharpAI,
        MagicLightAI,
    }
}
