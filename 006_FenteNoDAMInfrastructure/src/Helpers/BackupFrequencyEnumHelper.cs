/*
 * Turns a backup frequency into a timer interval and into translated display strings.
 * OncePerSession gets a zero interval instead of a timed one.
 */
using System;
using Common.Infrastructure.Common.Extensions;
using Common.Localizer.Helpers;
using FenteNo.DAM.Infrastructure.Enums;

namespace FenteNo.DAM.Infrastructure.Helpers
{
    public static class BackupFrequencyEnumHelper
    {
        public static TimeSpan GetBackupInterval(BackupFrequencyEnum backupFrequency)
        {
            int minutes;
            switch (backupFrequency)
            {
                case BackupFrequencyEnum.Rarely:
                    minutes = 60;
                    break;
                case BackupFrequencyEnum.Normal:
                    minutes = 20;
                    break;
                case BackupFrequencyEnum.Often:
                    minutes = 5;
                    break;
                // OncePerSession, and any value outside the enum, ends up here and gives
                // TimeSpan.Zero.
                default:
                    minutes = 0;
                    break;
            }

            return TimeSpan.FromMinutes(minutes);
        }

        public static string GetTitle(BackupFrequencyEnum backupFrequency)
        {
            string result;

            // OncePerSession uses the same phrase as its Description text.
            if (backupFrequency == BackupFrequencyEnum.OncePerSession)
            {
                result = ("Once per session");
            }
            else
            {
                // Other values use their member name, not their description. For example, Rarely
                // gives the translation of "Rarely", not of "Once per 60m".
                result = backupFrequency.ToString();
            }

            return result.Translate();
        }

        public static string GetDescription(BackupFrequencyEnum backupFrequency)
        {
            return backupFrequency.GetDescription().Translate();
        }
    }
}
