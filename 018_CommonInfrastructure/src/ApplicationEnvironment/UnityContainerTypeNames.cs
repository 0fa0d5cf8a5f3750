/*
 * Enumerates two names for migration dialogs: one used at startup and one used when opening a
 * catalog.
 */
namespace Common.Infrastructure.ApplicationEnvironment
{
    public enum UnityContainerTypeNames
    {
        StartupMigrationDialog,
        OpenCatalogMigrationDialog,
    }
}
