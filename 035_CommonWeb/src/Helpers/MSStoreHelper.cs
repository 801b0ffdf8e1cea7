// Stand-in for the Microsoft Store: this build is not sold through the store and reaches no store,
// so there is no program page to open; the request is only written to the log.
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;
using Common.Web.Interfaces;

namespace Common.Web.Helpers
{
    public class MSStoreHelper : IMSStoreHelper
    {
        public Task OpenApplicationPageAsync()
        {
            Log.Info("No store is reached; there is no store page to open.");
            return Task.CompletedTask;
        }
    }
}
