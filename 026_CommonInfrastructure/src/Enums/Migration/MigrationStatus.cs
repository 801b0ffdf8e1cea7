/*
 * Outcomes reported in MigrationResult.Status; Success is the zero value, so a status left unset
 * reads as success.
 */
namespace Common.Infrastructure.Enums.Migration
{
    public enum MigrationStatus
    {
        Success,
        Failed,
        User,
        OpenNewInNewFolder,
        SelectExistingCatalog,
        OpenedInOtherInstance,
        MigrationAttemptsAreOver,
        MigratedCatalogAlreadyExists,
        CatalogMigrated
    }
}
