/*
 * Callbacks a type receives when navigation brings it in or leaves it.
 */
namespace Common.Core.Interfaces
{
    public interface INavigateAware
    {
        void OnNavigateTo();

        void OnNavigateFrom();
    }
}
