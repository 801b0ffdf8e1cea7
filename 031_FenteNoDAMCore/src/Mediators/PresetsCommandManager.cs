namespace FenteNo.DAM.Core.Mediators
{
    /// <summary>
    /// Shared commands of the presets.
    /// </summary>
    public class PresetsCommandManager
    {
    }
}
