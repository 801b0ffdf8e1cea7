using System.Threading.Tasks;
using Common.Infrastructure.DataModels.Migration;

namespace Common.Infrastructure.Interfaces.Migration
{
    /// <summary>
    /// Brings the settings, presets and catalog of the program's older version over.
    /// </summary>
    public interface IMigrator
    {
        void MigrateSettings();

        void MigrateResources();

        Task<MigrationResult> MigrateCatalogAsync(string newCatalogFilePath);
    }
}
