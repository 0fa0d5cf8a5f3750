namespace Common.ImageProcessing.Primitives
{
    public enum WarpTypeEnum
    {
    }
}
