/*
 * Lists error categories and context scopes, each tagged with a snake_case Description string.
 * Code that reads the attribute therefore gets a fixed text key instead of the enum member name.
 */
using System.ComponentModel;

namespace Common.Infrastructure {
  public enum CrashType {
    [Description("image_processing")]
    ErrorTypeImageProcessing,

    [Description("image_load")]
    ErrorTypeImageLoad,

    [Description("history_load")]
    ErrorTypeHistoryLoad,

    [Description("db_query")]
    ErrorTypeDBQuery,

    [Description("unhandled")]
    ErrorTypeUnhandled,

    [Description("dead_treads")]
    ErrorTypeUnhandledThread,

    [Description("task_operation")]
    ErrorTypeTaskOperation,

    [Description("open_catalog")]
    ErrorTypeOpenCatalog,

    [Description("fetch_attributes")]
    ErrorTypeFetchAttributes,

    /// <summary>
    /// From here on the members are context scopes (production, culture, selected image, startup)
    /// rather than error types.
    /// </summary>
    [Description("production_scope")]
    ProductionScope,

    [Description("current_culture")]
    CultureScope,

    [Description("selected_image_path")]
    ImageScope,

    [Description("application_startup")]
    ApplicationStartupScope
  }
}
