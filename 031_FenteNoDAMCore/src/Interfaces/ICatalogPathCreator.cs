/*
 * Supplies, asynchronously, a path string for a catalog through CreateAsync.
 */
using System.Threading.Tasks;

namespace FenteNo.DAM.Core.Interfaces
{
    public interface ICatalogPathCreator
    {
        Task<string> CreateAsync();
    }
}
