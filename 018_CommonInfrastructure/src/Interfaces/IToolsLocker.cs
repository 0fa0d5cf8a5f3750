/*
 * Locks tools for the current composer; updating edits is off by default.
 */
namespace Common.Infrastructure.Interfaces
{
    public interface IToolsLocker
    {
        void LockToolsForCurrentComposer(bool needUpdateEdits = false);
    }
}
