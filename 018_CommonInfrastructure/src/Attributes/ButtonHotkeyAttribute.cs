/*
 * Attaches a hotkey string to ButtonType fields and reads it back by reflecting on the enum member
 * named by the given value.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Attributes;

[AttributeUsage(AttributeTargets.Field)]
public class ButtonHotkeyAttribute(string hotkey) : Attribute
{
    public string Hotkey { get; } = hotkey;

    public static string GetButtonHotkey(ButtonType buttonType)
    {
        var memberInfos = typeof(ButtonType).GetMember(buttonType.ToString());
        // Yields null when the helper returns no attribute.
        return Helpers.AttributeHelper.GetAttribute<ButtonHotkeyAttribute>(memberInfos)?.Hotkey;
    }
}
