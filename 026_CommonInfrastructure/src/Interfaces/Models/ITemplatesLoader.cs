using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Adds a collection of presets from its archive; answers the collection's identifier.
    /// </summary>
    public interface ITemplatesLoader
    {
        Task<string> LoadTemplateCollectionAsync(string templateCollectionPath);
    }
}
