namespace Common.ImageProcessing.Primitives
{
    /// <summary>
    /// A preset to make of the image's edits: the folder the preset goes in and its name.
    /// </summary>
    public class SavePresetSettings
    {
        public SavePresetSettings(string folderPath, string name)
        {
            FolderPath = folderPath;
            Name = name;
        }

        public string FolderPath { get; }

        public string Name { get; }
    }
}
