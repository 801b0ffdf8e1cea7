using System.Threading.Tasks;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// A view the program navigates to.
    /// </summary>
    public interface IView
    {
        object DataContext { get; }

        /// <summary>
        /// Called when the view is shown; the task ends when it is ready.
        /// </summary>
        Task OnNavigateToAsync();

        /// <summary>
        /// Called when the view is left.
        /// </summary>
        void OnNavigateFrom();
    }
}
