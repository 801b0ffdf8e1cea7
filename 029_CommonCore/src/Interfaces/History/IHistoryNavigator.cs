using System.Threading.Tasks;

namespace Common.Core.Interfaces.History
{
    /// <summary>
    /// Brings the editor to where a history step can be undone or redone.
    /// </summary>
    public interface IHistoryNavigator
    {
        /// <summary>
        /// Leaves any tool mode for the plain view of the image.
        /// </summary>
        Task NavigateToMoveModeAsync();
    }
}
