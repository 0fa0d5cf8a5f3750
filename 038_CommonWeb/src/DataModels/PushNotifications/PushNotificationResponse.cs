using Newtonsoft.Json;

namespace Common.Web.DataModels.PushNotifications;

/// <summary>
/// The push server's answer; "success" in Status when a notification was returned.
/// </summary>
public class PushNotificationResponse
{
	[JsonProperty(@"status")]
	public string Status { get; set; }
}
