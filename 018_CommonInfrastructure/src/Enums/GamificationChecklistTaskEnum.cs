namespace Common.Infrastructure.Enums
{
    public enum GamificationChecklistTaskEnum
    {
        /// <summary>
        /// None is 0, the value an unset field of this type holds.
        /// </summary>
        None,
    }
}
