/*
 * Describes one technical analytics event under camelCase keys. GenerateParameters fills every
 * field from the hardware id, level, application and hardware info and a caller-supplied message,
 * which can be any object.
 */
using System;
using Common.Infrastructure.Interfaces;
using Newtonsoft.Json;

namespace Common.Web.DataModels;

public class TechnicalAnalyticsDataModel
{
    [JsonProperty(PropertyName = "timestamp")]
    public string Timestamp { get; set; }

    [JsonProperty(PropertyName = "platform")]
    public string Platform { get; set; }

    [JsonProperty(PropertyName = "platformVersion")]
    public string PlatformVersion { get; set; }

    [JsonProperty(PropertyName = "app")]
    public string App { get; set; }

    [JsonProperty(PropertyName = "userId")]
    public string UserId { get; set; }

    [JsonProperty(PropertyName = "level")]
    public string Level { get; set; }

    [JsonProperty(PropertyName = "appVersion")]
    public string AppVersion { get; set; }

    [JsonProperty(PropertyName = "build")]
    public string Build { get; set; }

    [JsonProperty(PropertyName = "environment")]
    public string Environment { get; set; }

    [JsonProperty(PropertyName = "device")]
    public string Device { get; set; }

    [JsonProperty(PropertyName = "message")]
    public object Message { get; set; }

    /// <summary>
    /// Overwrites all eleven properties at once. applicationInfo and hardwareConfiguration must not
    /// be null, because their members are read directly.
    /// </summary>
    public void GenerateParameters(
        string hwId,
        string level,
        IApplicationInfo applicationInfo,
        IHardwareConfiguration hardwareConfiguration,
        object message)
    {
        var appVersion = applicationInfo.AppVersion;
        var env = $"release_{appVersion.Major}.{appVersion.Minor}.{appVersion.Build}";

        // The time is UTC to the second, with a literal T and Z, so it reads as ISO 8601.
        Timestamp = DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'");
        Platform = "windows";
        PlatformVersion = hardwareConfiguration.OsVersion;
        App = applicationInfo.AppName;
        UserId = hwId;
        Level = level;
        AppVersion = applicationInfo.AppVersionShort;
        Build = applicationInfo.AppVersion.Revision.ToString();
        Environment = env;
        Device = hardwareConfiguration.DeviceModel;
        Message = message;
    }
}
