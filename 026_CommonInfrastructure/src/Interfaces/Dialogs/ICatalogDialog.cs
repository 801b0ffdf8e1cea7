using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces.Dialogs
{
    /// <summary>
    /// Asks for a catalog when the one used last is not found at start-up.
    /// </summary>
    public interface ICatalogDialog
    {
        Task ShowCatalogNotFoundDialogAsync(string oldCatalogPath);
    }
}
