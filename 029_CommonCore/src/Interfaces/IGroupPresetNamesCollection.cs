namespace Common.Core.Interfaces
{
    /// <summary>
    /// The groups of looks of a preset list; the core injection model registers it, and nothing
    /// asks it anything through this interface.
    /// </summary>
    public interface IGroupPresetNamesCollection
    {
    }
}
