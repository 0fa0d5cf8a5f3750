/*
 * Uses the base undo/redo session unchanged, adding no members.
 */
namespace Common.Core.Managers
{
    public class CropHistoryManager : BaseToolLocalHistoryManager
    {
    }
}
