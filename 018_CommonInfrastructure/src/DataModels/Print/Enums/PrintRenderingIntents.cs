namespace Common.Infrastructure.DataModels.Print.Enums
{
    [System.Serializable]
    public enum PrintRenderingIntents
    {
        /// <summary>
        /// Serializable; Auto is 0 and is therefore the default value.
        /// </summary>
        Auto
    }
}
