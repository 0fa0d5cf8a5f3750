/*
 * A read-only view of the debug settings; DebugSettings adds the setters that JSON loading uses.
 */
namespace Common.Settings.Trace.DataModels
{
    public interface IDebugSettings
    {
        GlobalSettings GlobalSettings { get; }
        PreviewQualitySettings PreviewQualitySettings { get; }
        FeatureToggling FeatureToggling { get; }
        TestCrashes TestCrashes { get; }
    }
}
