using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums.Import
{
    /// <summary>
    /// What an import does with the source files.
    /// </summary>
    public enum ImportImageActionType
    {
        [Description("Add (keep files in place)")]
        Add,
        [Description("Copy")]
        Copy,
        [Description("Move")]
        Move
    }
}
