/*
 * Gives out an IShortcutsViewModel through one parameterless method.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IShortcutsViewModelFactory
    {
        IShortcutsViewModel GetShortcutsViewModel();
    }
}
