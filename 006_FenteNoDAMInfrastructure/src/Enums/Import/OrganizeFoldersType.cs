/*
 * Folder layouts for an import: one folder, the existing structure kept, or folders nested by
 * date.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums.Import
{
    public enum OrganizeFoldersType
    {
        [Description("Into One Folder")]
        IntoOneFolder,
        [Description("Keep Existing File Structure")]
        KeepExistingFileStructure,
        [Description("Year/Month/Day")]
        YearMonthDay,
        [Description("Year/Month")]
        YearMonth
    }
}
