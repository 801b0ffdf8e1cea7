/*
 * Wraps one backup frequency value with a title and description fetched once from the enum helper,
 * so the choices can be listed and the picked item mapped back to its enum.
 */
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Helpers;

namespace FenteNo.DAM.PreferencesDialog.DataModels
{
	public class BackupFrequencyDataModel
	{
		public string Title { get; }

		public string Description { get; }

		public BackupFrequencyEnum BackupFrequencyType { get; }

		public BackupFrequencyDataModel(BackupFrequencyEnum backupFrequencyType)
		{
			BackupFrequencyType = backupFrequencyType;
			Description = BackupFrequencyEnumHelper.GetDescription(backupFrequencyType);
			Title = BackupFrequencyEnumHelper.GetTitle(backupFrequencyType);
		}
	}
}
