/*
 * Gives dialog view models a result task. Each ShowAsync starts a fresh TaskCompletionSource, and
 * CloseDialog completes it. Because TrySetResult is used, later closes are ignored, and a close
 * before ShowAsync does nothing.
 */
using System.Threading.Tasks;
using Common.MVVM;

namespace TalleLin.UI.Migration.ViewModels;

public abstract class BaseDialogViewModel<T> : ObservableItem, IDialogView<T>
{
	private TaskCompletionSource<T> _tcs;

	public virtual Task<T> ShowAsync()
	{
		_tcs = new();
		return _tcs.Task;
	}

	protected virtual void CloseDialog(T dialogResult)
	{
		_tcs?.TrySetResult(dialogResult);
	}
}
