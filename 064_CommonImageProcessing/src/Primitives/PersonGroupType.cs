namespace Common.ImageProcessing.Primitives
{
    public enum PersonGroupType
    {
    }
}
