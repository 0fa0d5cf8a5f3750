using Common.Infrastructure.Enums.Migration;

namespace Common.Infrastructure.DataModels.Migration
{
    /// <summary>
    /// How a catalog migration ended, and the catalog path it leaves in use.
    /// </summary>
    public class MigrationResult
    {
        public MigrationStatus Status { get; set; }

        public string NewCatalogPath { get; set; }
    }
}
