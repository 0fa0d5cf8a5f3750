/*
 * Defines the debug settings read from a JSON file: three small structs of flags and tuning
 * numbers, grouped under DebugSettings, which Newtonsoft.Json fills through its setters.
 */
namespace Common.Settings.Trace.DataModels
{
    public struct FeatureToggling
    {
        public bool MiplStateManagement { get; set; }
        public bool UseLocalQuestionnaire { get; set; }
        public bool TokenLogEnable { get; set; }
    }

    public struct PreviewQualitySettings
    {
        public double OptimalCpuMark { get; set; }
        public double OptimalMonitorPixelPerInch { get; set; }

        public double CPUMarkWeight { get; set; }
        public double PixelPerInchWeight { get; set; }

        public double DefaultLowImageCoefficient { get; set; }
    }

    public struct GlobalSettings
    {
        public bool AllowMultipleInstances { get; set; }
        public bool ShowCatalogNotFoundAlert { get; set; }
    }

    /// <summary>
    /// The grouped properties are structs, so reading one returns a copy. To change a flag, copy
    /// the struct, edit it and assign it back. A new DebugSettings holds false and 0 in the three
    /// structs defined here.
    /// </summary>
    public class DebugSettings : IDebugSettings
    {
        public GlobalSettings GlobalSettings { get; set; }
        public PreviewQualitySettings PreviewQualitySettings { get; set; }
        public FeatureToggling FeatureToggling { get; set; }
        public TestCrashes TestCrashes { get; set; }
    }
}
