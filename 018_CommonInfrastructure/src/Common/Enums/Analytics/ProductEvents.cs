/*
 * Analytics enums for export, generative-result and product-tour events. Each Description holds
 * the snake_case label for its member, so the C# names can change without changing the label.
 */
using System.ComponentModel;
using Common.Infrastructure;

namespace Common.Enums.Analytics
{
    /// <summary>
    /// Members take implicit values from 0 upward. Inserting a member before others therefore
    /// renumbers every member after it.
    /// </summary>
    public enum ExportWatermarkControlEnum
    {
        [Description("opacity")] Opacity,
        [Description("size")] Size,
        [Description("shadow")] Shadow,
        [Description("blend_mode")] BlendMode,
        [Description("inset_h")] InsetHorizontal,
        [Description("inset_v")] InsetVertical,
        [Description("font")] Font,
        [Description("color")] Color,
        /// <summary>
        /// FontName is an alias with the same value as Font. Both carry the "font" label and
        /// compare equal, and ToString on that value may return either name.
        /// </summary>
        FontName = Font,
    }

    public enum ExportCallPlaceEnum
    {
        [Description("topbar")] Topbar,
        [Description("context_menu")] ContextMenu,
        [Description("shortcut")] Shortcut,
    }

    public enum ExportQueueRemoveSourceEnum
    {
        [Description("filmstrip")] Filmstrip,
        [Description("canvas")] Canvas,
        [Description("keyboard")] Keyboard,
    }

    public enum ExportPostActionEnum
    {
        [Description("show_in_finder")] ShowInFinder,
        [Description("copy")] Copy,
        [Description("close")] Close,
    }

    public enum ExportCloseReasonEnum
    {
        [Description("cancel_button")] CancelButton,
        [Description("queue_emptied")] QueueEmptied,
    }

    public enum ExportFailReasonEnum
    {
        [Description("render_failed")] RenderFailed,
        [Description("system_failed")] SystemFailed,
    }

    public enum GenerativeResultStatusEnum
    {
        [Description("done")] Done,
        [Description("moderation")] Moderation,
        [Description("bad_result")] BadResult,
        [Description("timeout")] Timeout,
        [Description("cancelled")] Cancelled,
    }

    public enum ProductTourTriggerSource
    {
        [Description("first_import")] FirstImport,
        [Description("first_launch_catalog")] FirstLaunchCatalog,
        [Description("help_menu")] HelpMenu,
    }
}
