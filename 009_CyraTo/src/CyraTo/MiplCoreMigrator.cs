namespace CyraTo
{
    /// <summary>
    /// Holds the core migration members.
    /// </summary>
    public partial class MiplCoreMigrator
    {
    }
}
