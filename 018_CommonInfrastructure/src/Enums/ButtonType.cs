/*
 * Distinguishes Tools and Edits buttons; Tools is 0 and therefore the default.
 */
namespace Common.Infrastructure.Enums;

public enum ButtonType { Tools, Edits, }
