namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A preset to apply: the directory that holds it, its folder name and the amount.
    /// </summary>
    public class PresetSettings
    {
        public string Directory { get; }
        public string PresetFolder { get; }
        public float Amount { get; }

        public PresetSettings(string directory, string presetFolder, float amount)
        {
            Directory = directory;
            PresetFolder = presetFolder;
            Amount = amount;
        }
    }
}
