/*
 * Declares no members; IShortcutsViewModelFactory returns values of this type.
 */
namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IShortcutsViewModel
    {
    }
}
