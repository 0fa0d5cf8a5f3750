/*
 * Ranks dispatcher priorities: Invalid is -1, then Inactive is 0 up to Send at 10.
 */
namespace Common.Infrastructure.ApplicationEnvironment;

public enum DispatcherPriority
{
    Invalid = -1,
    Inactive,
    SystemIdle,
    ApplicationIdle,
    ContextIdle,
    Background,
    Input,
    Loaded,
    Render,
    DataBind,
    Normal,
    Send
}
