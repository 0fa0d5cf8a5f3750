/*
 * Names the screens that analytics events are reported from. Each member's Description holds its
 * text, and values follow declaration order from LoadImage at 0 to Tutorial at 8.
 */
using System.ComponentModel;

namespace Common.Enums.Analytics;

public enum AnalyticsEventScreen
{
    [Description("Load Image Screen")]
    LoadImage, 
    [Description("Settings")]
    Settings, 
    [Description("Onboarding")]
    Onboarding, 
    [Description("Image")]
    Image,
    [Description("Edit Image Screen")]
    EditImage,
    [Description("Plugin")]
    Plugin,
    [Description("News Screen")]
    NewsScreen,
    [Description("Notification")]
    Notification,
    [Description("Tutorial")]
    Tutorial
}
