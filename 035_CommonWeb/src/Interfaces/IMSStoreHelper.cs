using System.Threading.Tasks;

namespace Common.Web.Interfaces
{
    public interface IMSStoreHelper
    {
        /// <summary>
        /// Opens the program's page in the Microsoft Store.
        /// </summary>
        Task OpenApplicationPageAsync();
    }
}
