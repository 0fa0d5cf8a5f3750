using System.ComponentModel;

namespace Sydalin.DAM.Infrastructure.Enums.Import
{
    /// <summary>
    /// How copied or moved files are laid out in the target folder.
    /// </summary>
    public enum OrganizeFoldersType
    {
        [Description("Into one folder")]
        IntoOneFolder,
        [Description("By original folders")]
        ByOriginalFolders,
        [Description("By import date")]
        ByImportDate
    }
}
