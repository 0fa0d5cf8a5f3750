/*
 * Which EV the reference image takes, Lowest, Medium or Highest, each with display text.
 */
using System.ComponentModel;

namespace Common.Infrastructure.Enums;

public enum ReferenceImageEv
{
    [Description("Lowest EV")]
    Lowest,
    [Description("Medium EV")]
    Medium,
    [Description("Highest EV")]
    Highest
}
