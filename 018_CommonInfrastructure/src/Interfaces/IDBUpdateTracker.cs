/*
 * Holds a settable flag for whether the database was updated during the current session.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IDBUpdateTracker
    {
        bool DBUpdatedInCurrentSession { get; set; }
    }
}
