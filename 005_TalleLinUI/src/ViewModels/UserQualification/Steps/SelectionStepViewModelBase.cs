/*
 * Base for single-choice qualification steps. Derived constructors fill Options. The shared
 * command clears every option, marks the chosen one, and enables Continue.
 */
using System.Collections.ObjectModel;
using Common.Localizer.Helpers;
using Prism.Commands;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public abstract class SelectionStepViewModelBase : StepViewModelBase
	{
		private DelegateCommand<SelectionOption> _selectOptionCommand;

		public virtual string Description => TranslatorExtension.Translate("Select one. This helps us tailor onboarding to how you work.");

		public ObservableCollection<SelectionOption> Options { get; protected set; }

		public DelegateCommand<SelectionOption> SelectOptionCommand =>
			_selectOptionCommand ?? (_selectOptionCommand = new DelegateCommand<SelectionOption>(SelectOptionExecute));

		public SelectionStepViewModelBase(bool canContinueByDefault = true) : base(canContinueByDefault)
		{
		}

		/// <summary>
		/// A null option is ignored and leaves the selection unchanged. Options must be assigned
		/// before the command runs. Once enabled here, Continue is never turned back off.
		/// </summary>
		private void SelectOptionExecute(SelectionOption option)
		{
			if (option == null)
				return;

			foreach (var currentOption in Options)
			{
				currentOption.IsSelected = false;
			}

			option.IsSelected = true;

			CanContinue = true;
		}
	}
}
