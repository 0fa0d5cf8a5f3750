/*
 * Decides whether to ask for feedback from a zero-based usage counter: true on the 3rd use and on
 * every 10th, so counters 2, 9, 19 and 29 qualify.
 */
namespace Common.Settings.Helpers
{
    public static class FeedbackPolicy
    {
        private const int InitialFeedbackUsage = 3;
        private const int FeedbackFrequency = 10;

        public static bool ShouldShowFeedback(int counter)
        {
            var currentUsage = counter + 1;
            
            return currentUsage == InitialFeedbackUsage || 
                currentUsage >= FeedbackFrequency && currentUsage % FeedbackFrequency == 0;
        }
    }
}
