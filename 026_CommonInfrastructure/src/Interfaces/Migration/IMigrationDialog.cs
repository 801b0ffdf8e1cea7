using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;

namespace Common.Infrastructure.Interfaces.Migration
{
    /// <summary>
    /// The dialogs of a catalog's migration: confirm, progress, success and failure.
    /// </summary>
    public interface IMigrationDialog
    {
        Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath);

        Task<MigrationResult> ShowMigrationFailedAsync();
    }
}
