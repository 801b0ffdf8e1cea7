/*
 * Drives an onboarding checklist popup. It builds one item per required step, and the step list
 * differs when running as a Photoshop plugin. Items already done are marked from the progress
 * tracker. Each time the tracker reports a finished step, the view model checks the item,
 * refreshes the progress, sends analytics and reopens the popup. Once every step is done, it swaps
 * in the final texts and plays a timed animation; closing the popup after that raises
 * ChecklistCompleted. When the tracker already reports completion at construction, no items, texts
 * or command managers are set up.
 */
using Common.UI;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics.Special;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Commands;
using Common.Web.Helpers;
using System.Collections.ObjectModel;
using System.Windows.Threading;
using Prism.Commands;
using Prism.Events;
using EnumExtensions = Common.Infrastructure.Common.Extensions.EnumExtensions;
using Application = System.Windows.Application;
using Common.Infrastructure.Mediators.CommandManagers;
using FenteNo.DAM.Core.Mediators;
using EnumerableExtensions = Common.Infrastructure.Extensions.EnumerableExtensions;

namespace TalleLin.UI.ViewModels.Checklist
{
    public class ChecklistViewModel : ObservableItem
    {
        /// <summary>
        /// Translated once at construction; the initial pair is replaced by the final pair when the
        /// checklist completes.
        /// </summary>
        private readonly string _initialPopupHeader = TranslatorExtension.Translate("Getting started");
        private readonly string _initialPopupDescription = TranslatorExtension.Translate("Unlock key features by completing the steps below");
        private readonly string _finalPopupHeader = TranslatorExtension.Translate("You’re all set!");
        private readonly string _finalPopupDescription = TranslatorExtension.Translate("You’ve mastered the essentials of <AppName>.");

        /// <summary>
        /// Milliseconds passed to Task.Delay, which is how long IsPlayAnimation stays true.
        /// </summary>
        private const int _animationDuration = 1500;

        private readonly IRightPanelNavigationModel _panelNavigationModel;
        private readonly IInstrumentExpander _instrumentExpander;
        private readonly IEventAggregator _eventAggregator;
        private readonly GalleryCommandManager _galleryCommands;
        private readonly FilesCommandManager _filesCommands;
        private readonly IChecklistProgressTracker _progressTracker;

        /// <summary>
        /// Stays null when the checklist was already completed at construction.
        /// </summary>
        private ObservableCollection<ChecklistItem>? _checklistItems;
        private DelegateCommand? _closeChecklistCommand;
        private bool _isChecklistOpen;
        private bool _isPlayAnimation;
        private DelegateCommand? _popupClosedCommand;
        private string? _popupHeader;
        private string? _popupDescription;


        /// <summary>
        /// Raised only from the popup-closed command, and only after the tracker reports
        /// completion.
        /// </summary>
        public event Action? ChecklistCompleted;

        public ObservableCollection<ChecklistItem>? Items
        {
            get => _checklistItems;
            private set => SetProperty(ref _checklistItems, value);
        }

        public bool IsChecklistOpen
        {
            get => _isChecklistOpen;
            set => SetProperty(ref _isChecklistOpen, value);
        }

        public string? PopupHeader
        {
            get => _popupHeader;
            set => SetProperty(ref _popupHeader, value);
        }

        public string? PopupDescription
        {
            get => _popupDescription;
            set => SetProperty(ref _popupDescription, value);
        }

        public bool IsPlayAnimation
        {
            get => _isPlayAnimation;
            set => SetProperty(ref _isPlayAnimation, value);
        }

        /// <summary>
        /// Formats checked over total; e.g. 2 checked of 5 items gives "2/5".
        /// </summary>
        public string? ProgressText => $"{Items?.Count(item => item.IsChecked)}/{Items!.Count}";

        public int TotalSteps => Items?.Count ?? 0;

        public int CompletedSteps => Items?.Count(item => item.IsChecked) ?? 0;

        /// <summary>
        /// False when there are no steps, so an empty list never counts as done.
        /// </summary>
        public bool IsAllStepsCompleted => TotalSteps > 0 && CompletedSteps == TotalSteps;

        /// <summary>
        /// Both commands are created on first read and then reused.
        /// </summary>
        public DelegateCommand? CloseChecklistCommand => _closeChecklistCommand ??= new DelegateCommand(OnCloseChecklistCommandExecute);

        public DelegateCommand? PopupClosedCommand => _popupClosedCommand ??= new DelegateCommand(OnPopupClosedCommand);

        /// <summary>
        /// Read live from the tracker; this class raises no change notification for it.
        /// </summary>
        public bool IsChecklistButtonVisible => !_progressTracker.IsChecklistCompleted;

        public ChecklistViewModel(IRightPanelNavigationModel panelNavigationModel,
            IInstrumentExpander instrumentExpander,
            IChecklistProgressTracker progressTracker,
            IPluginHelper pluginHelper,
            IEventAggregator eventAggregator)
        {
            _progressTracker = progressTracker;
            // Subscribed before the completion check below, so the handler is attached in both
            // cases.
            _progressTracker.StepCompleted += OnStepCompletedAsync;
            _panelNavigationModel = panelNavigationModel;
            _instrumentExpander = instrumentExpander;
            _eventAggregator = eventAggregator;

            if (_progressTracker.IsChecklistCompleted)
            {
                // Leaves Items, the popup texts and both command managers unset.
                return;
            }

            // Taken from the global mediator container; used by the copy-edits and Photoshop item
            // commands.
            _galleryCommands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
            _filesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;

            // True only in plugin mode with Photoshop as the host, which selects the step list
            // from the provider.
            bool isPsPlugin = pluginHelper.IsPluginMode && pluginHelper.CurrentPlugin == Common.Infrastructure.Enums.Plugin.PluginEnum.PhotoShop;
            PopupHeader = _initialPopupHeader;
            PopupDescription = _initialPopupDescription;

            InitCheckListItems(isPsPlugin);
        }

        private void InitCheckListItems(bool isPSPlugin)
        {
            // Items keep the provider's order, which is the order shown.
            List<ChecklistStepType> checklistSteps = ChecklistStepsProvider.GetRequiredSteps(isPSPlugin);

            Items = [];
            foreach (ChecklistStepType step in checklistSteps)
            {
                ChecklistItem? item = CreateChecklistItem(step);
                Items.Add(item!);
            }

            // Checked states are restored from the tracker only after all items exist.
            Items.ForEachNullSafe(item => item.IsChecked = _progressTracker.IsStepCompleted(item.Id));
        }

        /// <summary>
        /// Maps each step to a label and a command; ImportFirstImage has no command, and step types
        /// without a case give null.
        /// </summary>
        private ChecklistItem? CreateChecklistItem(ChecklistStepType stepType) => stepType switch
        {
            ChecklistStepType.ImportFirstImage => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Import your first photos")
            },
            ChecklistStepType.RemoveSkinBlemishes => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Remove skin blemishes"),
                Command = new AsyncCommand(() => OpenTabAndFilterAsync(ButtonType.HealingTab, FilterType.RemovingBlemishes))
            },
            ChecklistStepType.EnhanceEyes => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Enhance the eyes"),
                Command = new AsyncCommand(() => OpenTabAndFilterAsync(ButtonType.HealingTab, FilterType.EnhanceEyes))
            },
            ChecklistStepType.RemoveDarkCircles => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Remove dark circles"),
                Command = new AsyncCommand(() => OpenTabAndFilterAsync(ButtonType.HealingTab, FilterType.RemovingDarkCircles))
            },
            ChecklistStepType.CopyEdits => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Copy edits to other images"),
                Command = new DelegateCommand(OnCopyEditsCommandExecute)
            },
            ChecklistStepType.Export => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Export the final result"),
                Command = new DelegateCommand(OnExportCommandExecute)
            },
            ChecklistStepType.ApplyToPhotoshop => new ChecklistItem
            {
                Id = stepType,
                Label = TranslatorExtension.Translate("Apply the edits in Photoshop"),
                Command = new DelegateCommand(() => _filesCommands.ExportToPlugin?.Execute())
            },
            _ => null
        };

        /// <summary>
        /// Also runs for a step that has no matching item; in that case only the progress refresh,
        /// analytics and popup happen.
        /// </summary>
        private async Task OnStepCompletedAsync(ChecklistStepType step)
        {
            ChecklistItem? completedItem = Items!.FirstOrDefault(item => item.Id == step);
            if (completedItem != null)
            {
                completedItem.IsChecked = true;
            }

            // These are computed properties, so the view must be told to re-read them after
            // IsChecked changes.
            RaisePropertyChanged(nameof(ProgressText));
            RaisePropertyChanged(nameof(CompletedSteps));
            // The step's enum description becomes the analytics event postfix.
            var eventPostfix = EnumExtensions.GetDescription(step);
            Analytics.Send(AnalyticsEventsEnum.FinishStepTooltip, eventPostfix);
            OpenChecklistPopup();

            // Completion is taken from the tracker, not from the item states, and is checked after
            // every step.
            if (_progressTracker.IsChecklistCompleted)
            {
                await HandleChecklistCompletionAsync();
            }
        }

        private async Task HandleChecklistCompletionAsync()
        {
            // The popup switches to the final texts before the animation starts.
            PopupHeader = _finalPopupHeader;
            PopupDescription = _finalPopupDescription;

            RaisePropertyChanged(nameof(IsAllStepsCompleted));

            // Setting the flag back to false after the delay means the next true raises a change
            // again.
            IsPlayAnimation = true;
            await Task.Delay(_animationDuration);
            IsPlayAnimation = false;

            // Sent only after the animation delay has elapsed.
            Analytics.Send(AnalyticsEventsEnum.AllStepsCompletedTooltipAppearance, null);
        }

        private void OpenChecklistPopup()
        {
            // Queued on the UI dispatcher at Input priority instead of set directly, so the popup
            // opens after pending higher-priority work and the call can come from any thread.
            Application.Current.Dispatcher.BeginInvoke(() =>
            {
                IsChecklistOpen = true;
            }, DispatcherPriority.Input);
        }

        private void OnCloseChecklistCommandExecute()
        {
            IsChecklistOpen = false;
        }

        private void OnPopupClosedCommand()
        {
            // Closing the popup before all steps are done does nothing beyond closing it.
            if (_progressTracker.IsChecklistCompleted)
            {
                ChecklistCompleted?.Invoke();
            }
        }

        private async Task OpenTabAndFilterAsync(ButtonType tab, FilterType filterType)
        {
            // The popup is closed first so it does not cover the tab being opened.
            OnCloseChecklistCommandExecute();
            _panelNavigationModel.OpenTab(tab);
            // Awaited so the command runs until the expander has expanded or scrolled to the
            // filter.
            await _instrumentExpander.TryExpandOrScrollAsync(filterType);
        }

        private void OnCopyEditsCommandExecute()
        {
            OnCloseChecklistCommandExecute();
            // The null-conditional call skips silently when the manager exposes no copy command.
            _galleryCommands.CopyAdjustment?.Execute();
        }

        private void OnExportCommandExecute()
        {
            OnCloseChecklistCommandExecute();
            // Only publishes the event; whoever subscribes to OpenExportMenu opens the menu.
            _eventAggregator.GetEvent<OpenExportMenu>().Publish();
        }
    }
}
