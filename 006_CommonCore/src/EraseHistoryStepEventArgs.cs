/*
 * Carries one read-only flag, HaskMask, set at construction, on top of the local history step
 * arguments.
 */
namespace Common.Core {
    public class EraseHistoryStepEventArgs : LocalHistoryStepEventArgs {
        public bool HaskMask {
            get;
        }
        public EraseHistoryStepEventArgs ( bool hasMask ) {
            HaskMask = hasMask;
        }
    }
}
