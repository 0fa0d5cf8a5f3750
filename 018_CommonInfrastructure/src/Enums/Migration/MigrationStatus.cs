/*
 * Migration outcomes: eleven distinct values from 0 to 10. Error is 0 and therefore the default.
 */
namespace Common.Infrastructure.Enums.Migration
{
    public enum MigrationStatus
    {
        Error,
        MigratedOk,
        MigratedNotNeed,
        CreateNewCatalog,
        Cancel,
        OpenExisting,
        Success,
        Failure,
        Completed,
        OldVersionNotFound,
        OnlyNewSmartCatalogsAdded,
    }
}
