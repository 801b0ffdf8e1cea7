/*
 * Shared base for qualification steps, holding the Continue flag (initial value from the
 * constructor, changed only by derived classes) and progress-indicator visibility.
 */
using Common.MVVM;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public abstract class StepViewModelBase : ObservableItem, IStepViewModel
	{
		private bool _canContinue;

		public abstract string Header { get; }

		public bool CanContinue
		{
			get => _canContinue;
			protected set => this.SetProperty(ref _canContinue, value, "CanContinue");
		}

		public virtual bool IsProgressVisible => true;

		public StepViewModelBase(bool canContinueByDefault = true)
		{
			CanContinue = canContinueByDefault;
		}
	}
}
