using Common.Infrastructure.Enums.Migration;

namespace Common.Infrastructure.DataModels.Migration
{
    /// <summary>
    /// How a catalog's migration ended, with the catalog to open where there is one.
    /// </summary>
    public class MigrationResult
    {
        public MigrationResult(MigrationStatus status, string newCatalogPath = null)
        {
            Status = status;
            NewCatalogPath = newCatalogPath;
        }

        public MigrationStatus Status { get; }

        public string NewCatalogPath { get; }
    }
}
