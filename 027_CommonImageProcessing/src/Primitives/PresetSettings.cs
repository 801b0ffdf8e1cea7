namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A preset to apply: where it is stored (its file, or the folder that holds it), the name of
    /// that folder, and how strongly to apply it (1 is in full).
    /// </summary>
    public class PresetSettings
    {
        public PresetSettings(string path, string directoryName, float amount)
        {
            Path = path;
            DirectoryName = directoryName;
            Amount = amount;
        }

        public string Path { get; }

        public string DirectoryName { get; }

        public float Amount { get; }
    }
}
