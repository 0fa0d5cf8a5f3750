/*
 * Processing statuses; STARTED is the only member, so it is the default.
 */
namespace Common.ImageProcessing.Primitives
{
    public enum ProcessingStatusEnum
    {
        STARTED,
    }
}
