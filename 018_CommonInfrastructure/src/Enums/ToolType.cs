/*
 * Tool kinds: None is 0 and the default, then Extension is 1, Feature is 2 and a third kind is 3.
 */
namespace Common.Infrastructure.Enums;

public enum ToolType
{
    None = 0, Extension, Feature,
    Sydalin,
}
