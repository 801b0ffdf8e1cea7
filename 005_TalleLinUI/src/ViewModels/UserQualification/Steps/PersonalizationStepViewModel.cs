/*
 * Shows a timed personalisation screen in the qualification flow. On construction it builds four
 * checklist lines from the user's answers and starts a progress animation. It also sends the
 * answers to analytics on a background task. The animation raises Percent roughly every frame and
 * ticks one line per second; when it completes, every line is checked, Percent becomes 100, and
 * the continue action is invoked to move the flow on.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.Web.Helpers;

namespace TalleLin.UI.ViewModels.UserQualification.Steps
{
	public class PersonalizationStepViewModel : StepViewModelBase
	{
		/// <summary>
		/// About 60 updates per second.
		/// </summary>
		private const int UiFrameIntervalMs = 16;

		private readonly Action _continueAction;

		private CancellationTokenSource _cts;

		private int _percent;

		public override string Header => TranslatorExtension.Translate("Personalising your setup");

		/// <summary>
		/// This step shows its own percentage, so the shared progress indicator is hidden.
		/// </summary>
		public override bool IsProgressVisible => false;

		public ObservableCollection<PersonalizationItemViewModel> PersonalizationSteps { get; }

		public int Percent
		{
			get => _percent;
			private set => this.SetProperty(ref _percent, value, "Percent");
		}

		public PersonalizationStepViewModel(
			Action continueAction, string selectedRole, string selectedPhotography,
			string selectedUseCase, string editingVolume, string selectedWorkflow,
			string analyticsWorkflowText)
			: base(true)
		{
			_continueAction = continueAction;
			// selectedUseCase is not shown in the list, and analyticsWorkflowText is used only for
			// analytics; the visible workflow line uses selectedWorkflow.
			PersonalizationSteps = new ObservableCollection<PersonalizationItemViewModel>
			{
				new PersonalizationItemViewModel($"{TranslatorExtension.Translate("Role:")} {selectedRole}"),
				new PersonalizationItemViewModel($"{TranslatorExtension.Translate("Photography:")} {selectedPhotography}"),
				new PersonalizationItemViewModel($"{TranslatorExtension.Translate("Editing volume:")} {editingVolume} {TranslatorExtension.Translate("images per week")}"),
				new PersonalizationItemViewModel($"{TranslatorExtension.Translate("Primary workflow:")} {selectedWorkflow}")
			};
			StartProgress();
			// Fire-and-forget on the thread pool, so analytics work never delays the animation or
			// the constructor.
			Task.Run(() => SendAnalytics(
				selectedRole,
				selectedPhotography,
				selectedUseCase,
				editingVolume,
				analyticsWorkflowText));
		}

		/// <summary>
		/// Cancels and disposes any previous run before starting a new one, so only the latest run
		/// writes Percent and invokes the continue action. The returned task is discarded.
		/// </summary>
		public void StartProgress()
		{
			_cts?.Cancel();
			_cts?.Dispose();

			_cts = new CancellationTokenSource();
			_ = RunAsync(_cts.Token);
		}

		private void ResetState()
		{
			Percent = 0;

			foreach (var item in PersonalizationSteps)
			{
				item.IsChecked = false;
			}
		}

		private void FinishState()
		{
			Percent = 100;

			foreach (var item in PersonalizationSteps)
			{
				item.IsChecked = true;
			}

			_continueAction?.Invoke();
		}

		private async Task RunAsync(CancellationToken ct)
		{
			ResetState();

			int animationDurationMs = (PersonalizationSteps.Count + 1) * 1000;
			var stopwatch = Stopwatch.StartNew();

			int nextItemToCheckIndex = 0;

			while (stopwatch.ElapsedMilliseconds < animationDurationMs)
			{
				ct.ThrowIfCancellationRequested();

				double calculatedPercent = Math.Round((double)stopwatch.ElapsedMilliseconds * 100 / animationDurationMs);
				Percent = Math.Clamp((int)calculatedPercent, 0, 100);

				int checkListIndex = (int)(stopwatch.ElapsedMilliseconds / 1000) - 1;
				// The inner loop catches up on any lines whose second has passed, even if a frame
				// was delayed past more than one boundary. The count check stops the index from
				// running past the list.
				while (nextItemToCheckIndex <= checkListIndex && nextItemToCheckIndex < PersonalizationSteps.Count)
				{
					PersonalizationSteps[nextItemToCheckIndex++].IsChecked = true;
				}

				await Task.Delay(UiFrameIntervalMs, ct);
			}

			// Reached only after the full duration. FinishState also covers lines or percentage
			// the last frame did not reach.
			FinishState();
		}

		private static void SendAnalytics(string selectedRole, string selectedPhotography, string selectedUseCase,
			string editingVolume, string selectedWorkflow)
		{
			var data = new Dictionary<string, string>
			{
				{ "qualif_role", selectedRole },
				{ "qualif_volume", editingVolume },
				{ "qualif_usecase", selectedUseCase },
				{ "qualif_domain", selectedPhotography },
				{ "qualif_workflow", selectedWorkflow }
			};
			// The workflow value sent here is the analytics text passed in by the constructor, not
			// the displayed workflow label.
			Analytics.Send(AnalyticsEventsEnum.UserQualification, data);
		}
	}
}
