namespace BravoRix.Core.Providers
{
    /// <summary>
    /// The keys of the presets' plists as the image engine writes them.
    /// </summary>
    public class PlistInfoProvider : IPlistInfoProvider
    {
        public string UuidKey => "uuid";

        public string NameKey => "name";

        public string CreationInfoKey => "creationInfo";

        public string AppNameKey => "appName";

        public string VersionKey => "version";
    }
}
