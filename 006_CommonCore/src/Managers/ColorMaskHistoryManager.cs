/*
 * Adds a separate IsHistoryStarted flag, set by StartHistory and reset by Clear, alongside the
 * base session state.
 */
namespace Common.Core.Managers
{
    public class ColorMaskHistoryManager : BaseToolLocalHistoryManager
    {
        public bool IsHistoryStarted { get; private set; }

        public void StartHistory()
        {
            IsHistoryStarted = true;
        }

        public override void Clear()
        {
            IsHistoryStarted = false;

            base.Clear();
        }
    }
}
