/*
 * Backup frequency choices. Their Description texts name the intervals that GetBackupInterval
 * returns.
 */
using System.ComponentModel;

namespace FenteNo.DAM.Infrastructure.Enums
{
    public enum BackupFrequencyEnum
    {
        [Description("Once per session")]
        OncePerSession = 0,
        [Description("Once per 60m")]
        Rarely = 1,
        [Description("Once per 20m")]
        Normal = 2,
        [Description("Once per 5m")]
        Often = 3,
    }
}
