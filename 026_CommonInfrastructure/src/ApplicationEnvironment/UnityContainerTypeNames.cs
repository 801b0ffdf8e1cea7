namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Names of the container's named registrations.
    /// </summary>
    public static class UnityContainerTypeNames
    {
        public const string StartupMigrationDialog = "StartupMigrationDialog";

        public const string OpenCatalogMigrationDialog = "OpenCatalogMigrationDialog";
    }
}
