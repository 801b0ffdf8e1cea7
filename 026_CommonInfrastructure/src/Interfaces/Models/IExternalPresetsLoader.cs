using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Lets the user pick a presets archive and adds its presets.
    /// </summary>
    public interface IExternalPresetsLoader
    {
        Task LoadExternalPresetCollectionAsync();
    }
}
