namespace Common.Localizer.Helpers
{
    /// <summary>
    /// What the program keeps of a language: the name of its strings file.
    /// </summary>
    public class LanguageData
    {
        public LanguageData(string stringsFile)
        {
            StringsFile = stringsFile;
        }

        public string StringsFile { get; }
    }
}
