using Common.Core.Interfaces;

namespace Common.Core
{
    /// <summary>
    /// Saves the edited image back to the host application in plugin mode. Nothing in the program
    /// saves through it, so it has no members.
    /// </summary>
    public class PluginSaver : IPluginSaver
    {
    }
}
