namespace Common.Settings.Trace.DataModels;

using Common.Infrastructure.Enums;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

/// <summary>
/// Settings that control debug crash behavior during startup and app operation.
/// </summary>
public struct TestCrashes
{
    /// <summary>
    /// Gets or sets the type of startup crash to trigger.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public StartupCrashTypeEnum StartupCrash { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether crash actions are shown.
    /// </summary>
    public bool ShowCrashActions { get; set; }
}
