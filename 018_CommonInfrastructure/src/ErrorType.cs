/*
 * Error categories. Every member except Undefined carries a Description key, such as gpu.names,
 * and Undefined is 0 and the default.
 */
using System.ComponentModel;

namespace Common.Infrastructure;

public enum ErrorType
{
    Undefined,
    [Description("unhandled")]
    UnhandledException,
    [Description("production_scope")]
    ProductionScope,
    [Description("current_culture")]
    CultureScope,
    [Description("generate_hid")]
    GenerateHID,
    [Description("gpu.names")]
    GpuNames,
    [Description("gpu.versions")]
    GpuVersions
}
