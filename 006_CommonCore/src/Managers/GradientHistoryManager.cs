/*
 * Starting this gradient history only raises the inherited started flag.
 */
namespace Common.Core.Managers
{
    public class GradientHistoryManager : BaseToolLocalHistoryManager
    {
        public override void StartLocalHistory()
        {
            IsLocalHistoryStarted = true;
        }
    }
}
