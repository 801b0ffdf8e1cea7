/*
 * Shows a dialog and yields its result of type T when awaited.
 */
using System.Threading.Tasks;

namespace TalleLin.UI.Migration.ViewModels;

public interface IDialogView<T> 
{
    Task<T> ShowAsync();
}
