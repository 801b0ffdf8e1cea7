using System.Threading.Tasks;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Operations on the catalog as a whole.
    /// </summary>
    public class CatalogOperationsManager
    {
        private readonly DBManager _dbManager;

        public CatalogOperationsManager(DBManager dbManager)
        {
            _dbManager = dbManager;
        }

        public Task CloseCurrentCatalogAsync() => _dbManager.CloseCatalogAsync();
    }
}
