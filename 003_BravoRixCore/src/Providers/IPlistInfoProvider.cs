namespace BravoRix.Core.Providers
{
    /// <summary>
    /// The keys of a preset's plist.
    /// </summary>
    public interface IPlistInfoProvider
    {
        string UuidKey { get; }

        string NameKey { get; }

        string CreationInfoKey { get; }

        string AppNameKey { get; }

        string VersionKey { get; }
    }
}
