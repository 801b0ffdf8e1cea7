/*
 * Tracks which onboarding checklist steps the user has done. It saves each step to common settings
 * and flags the whole checklist once every step required for the current mode is recorded. The
 * constructor picks the required list from ChecklistStepsProvider, for either the Photoshop plugin
 * or standalone use. Init then stops at once if settings already mark the checklist done;
 * otherwise it reloads saved steps and subscribes to event-aggregator events only for steps still
 * open. Each event handler calls MarkStepCompleted and then drops its own subscription.
 * ImportFirstImage has no event here and has to be marked by an outside caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Prism.Events;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings;

namespace TalleLin.UI.ViewModels.Checklist
{
    public class ChecklistProgressTracker : IChecklistProgressTracker, IDisposable
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly ICommonSettings _commonSettings;
        private readonly IPluginHelper _pluginHelper;
        /// <summary>
        /// Steps done so far, seeded from settings and grown by MarkStepCompleted; being a set, a
        /// repeated step counts once.
        /// </summary>
        private readonly HashSet<ChecklistStepType> _completedSteps;
        /// <summary>
        /// Fixed at construction: four common steps plus ApplyToPhotoshop in the Photoshop plugin,
        /// or CopyEdits and Export otherwise.
        /// </summary>
        private readonly List<ChecklistStepType> _requiredStepsForCurrentMode;

        public bool IsChecklistCompleted { get; private set; }

        /// <summary>
        /// Raised after a newly completed step has been saved and, if it was the last one, after
        /// the checklist is flagged complete; never raised for a step already recorded. The Task
        /// returned by handlers is discarded.
        /// </summary>
        public event Func<ChecklistStepType, Task> StepCompleted;
        
        /// <summary>
        /// Each token is non-null only while its subscription is live; the Unsubscribe helpers set
        /// it back to null, so a second call does nothing.
        /// </summary>
        private SubscriptionToken _effectUpdatedToken;
        private SubscriptionToken _adjustmentPastedToken;
        private SubscriptionToken _exportFinishedToken;
        private SubscriptionToken _exportedToPluginToken;

        /// <summary>
        /// Maps an (effect name, parameter name) pair from EffectUpdated to the step it completes;
        /// strings must match exactly, and any pair not listed is ignored.
        /// </summary>
        private readonly Dictionary<(string EffectName, string ParamName), ChecklistStepType> _effectParamToStepMapping = new()
        {
            { ("MIPLSkinFaceDefectsEffect", "Amount"), ChecklistStepType.RemoveSkinBlemishes },
            { ("MIPLFaceEnhancerPerPersonEffect", "Eye Enhancer"), ChecklistStepType.EnhanceEyes },
            { ("MIPLSkinFaceDarkCirclesEffect", "Dark Circle"), ChecklistStepType.RemoveDarkCircles }
        };

        public ChecklistProgressTracker(IEventAggregator eventAggregator, ICommonSettings commonSettings, IPluginHelper pluginHelper)
        {
            _eventAggregator = eventAggregator;
            _commonSettings = commonSettings;
            _pluginHelper = pluginHelper;
            _completedSteps = new HashSet<ChecklistStepType>();
            
            // Photoshop mode needs both plugin mode and the PhotoShop plugin; any other plugin, or
            // no plugin, gets the standalone list.
            var isPSPlugin = pluginHelper.IsPluginMode && pluginHelper.CurrentPlugin == PluginEnum.PhotoShop;
            _requiredStepsForCurrentMode = ChecklistStepsProvider.GetRequiredSteps(isPSPlugin);
            
            Init();
        }

        public bool IsStepCompleted(ChecklistStepType step)
        {
            return _completedSteps.Contains(step);
        }

        private void Init()
        {
            // When settings already mark the checklist complete, nothing is loaded or subscribed,
            // so IsStepCompleted returns false for every step until MarkStepCompleted is called.
            IsChecklistCompleted = _commonSettings.OnboardingSettings.ChecklistSettings.IsChecklistCompleted;

            if (IsChecklistCompleted)
            {
                return;
            }
            
            // Loading has to come first, because SubscribeToEvents skips the events whose steps
            // are already in the set.
            LoadCompletedStepsFromSettings();
            SubscribeToEvents();
        }
        
        public void MarkStepCompleted(ChecklistStepType step)
        {
            // The early return for a known step keeps duplicates out of settings and stops
            // StepCompleted from firing twice.
            if (_completedSteps.Contains(step))
            {
                return;
            }
            
            _completedSteps.Add(step);
            SaveStepToSettings(step);
            
            // Checked after the save, so the step is persisted before the checklist-complete flag.
            // For example, standalone mode needs six steps, so the sixth distinct step sets
            // IsChecklistCompleted.
            if (AreAllStepsCompleted())
            {
                MarkChecklistAsCompleted();
            }
            
            StepCompleted?.Invoke(step);
        }

        private void LoadCompletedStepsFromSettings()
        {
            var savedSteps = _commonSettings.OnboardingSettings.ChecklistSettings.CompletedSteps;
            if (savedSteps is null)
            {
                return;
            }

            foreach (var stepName in savedSteps)
            {
                // This Enum.TryParse overload is case-sensitive; names that match no member are
                // skipped instead of failing the load.
                if (Enum.TryParse<ChecklistStepType>(stepName, out var step))
                {
                    _completedSteps.Add(step);
                }
            }
        }

        private void SubscribeToEvents()
        {
            // One subscription serves all three effect steps and is made only while at least one
            // of them is still open.
            if (!AreAllEffectStepsCompleted())
            {
                _effectUpdatedToken = _eventAggregator.GetEvent<Common.Infrastructure.Events.ChecklistEvents.EffectUpdated>()
                    .Subscribe(OnEffectUpdated);
            }

            var isPSPlugin = _pluginHelper.IsPluginMode && _pluginHelper.CurrentPlugin == PluginEnum.PhotoShop;

            // CopyEdits and Export are listened for only outside the Photoshop plugin, and
            // ApplyToPhotoshop only inside it, matching the required list for each mode.
            if (!isPSPlugin && !IsStepCompleted(ChecklistStepType.CopyEdits))
            {
                _adjustmentPastedToken = _eventAggregator.GetEvent<AdjustmentPasted>()
                    .Subscribe(OnAdjustmentPasted);
            }

            if (!isPSPlugin && !IsStepCompleted(ChecklistStepType.Export))
            {
                _exportFinishedToken = _eventAggregator.GetEvent<ImageExported>()
                    .Subscribe(OnImageExported);
            }

            if (isPSPlugin && !IsStepCompleted(ChecklistStepType.ApplyToPhotoshop))
            {
                _exportedToPluginToken = _eventAggregator.GetEvent<ExportedToPsPlugin>()
                    .Subscribe(OnExportedToPlugin);
            }
        }

        private void OnEffectUpdated(EffectUpdatedArgs args)
        {
            var key = (args.EffectName, args.ParamName);
                        
            // For example, ("MIPLSkinFaceDarkCirclesEffect", "Dark Circle") completes
            // RemoveDarkCircles; any other pair leaves the subscription untouched.
            if (_effectParamToStepMapping.TryGetValue(key, out var step))
            {
                MarkStepCompleted(step);
                            
                // The shared subscription stays until all three mapped steps are done, which may
                // take several events.
                if (AreAllEffectStepsCompleted())
                {
                    UnsubscribeFromEffectUpdates();
                }
            }
        }

        private void OnAdjustmentPasted()
        {
            MarkStepCompleted(ChecklistStepType.CopyEdits);
            // After unsubscribing, later pastes no longer reach this handler; MarkStepCompleted
            // would ignore them in any case.
            UnsubscribeFromAdjustmentPasted();
        }
        
        private void OnImageExported()
        {
            MarkStepCompleted(ChecklistStepType.Export);
            UnsubscribeFromExport();
        }

        private void OnExportedToPlugin()
        {
            MarkStepCompleted(ChecklistStepType.ApplyToPhotoshop);
            UnsubscribeFromPluginExport();
        }

        private bool AreAllEffectStepsCompleted()
        {
            return IsStepCompleted(ChecklistStepType.RemoveSkinBlemishes) &&
                   IsStepCompleted(ChecklistStepType.EnhanceEyes) &&
                   IsStepCompleted(ChecklistStepType.RemoveDarkCircles);
        }

        private bool AreAllStepsCompleted()
        {
            // True only if every step required for this mode is in the set; extra recorded steps,
            // such as ones from the other mode, don't matter.
            return _requiredStepsForCurrentMode.All(step => _completedSteps.Contains(step));
        }

        private void SaveStepToSettings(ChecklistStepType step)
        {
            var settings = _commonSettings.OnboardingSettings.ChecklistSettings;
            var stepName = step.ToString();

            // Checks the persisted list first, so a step already saved (for example one loaded at
            // startup) is not appended again.
            if (!settings.CompletedSteps.Contains(stepName))
            {
                _commonSettings.AddChecklistCompletedStep(stepName);
            }
        }

        private void MarkChecklistAsCompleted()
        {
            IsChecklistCompleted = true;
            // Persisting the flag makes the next construction take the early return in Init.
            _commonSettings.SetChecklistCompleted();
        }

        private void UnsubscribeFromEffectUpdates()
        {
            if (_effectUpdatedToken != null)
            {
                _eventAggregator.GetEvent<Common.Infrastructure.Events.ChecklistEvents.EffectUpdated>()
                    .Unsubscribe(_effectUpdatedToken);
                _effectUpdatedToken = null;
            }
        }

        private void UnsubscribeFromAdjustmentPasted()
        {
            if (_adjustmentPastedToken != null)
            {
                _eventAggregator.GetEvent<AdjustmentPasted>()
                    .Unsubscribe(_adjustmentPastedToken);
                _adjustmentPastedToken = null;
            }
        }
        
        private void UnsubscribeFromExport()
        {
            if (_exportFinishedToken != null)
            {
                _eventAggregator.GetEvent<ImageExported>()
                    .Unsubscribe(_exportFinishedToken);
                _exportFinishedToken = null;
            }
        }

        private void UnsubscribeFromPluginExport()
        {
            if (_exportedToPluginToken != null)
            {
                _eventAggregator.GetEvent<ExportedToPsPlugin>()
                    .Unsubscribe(_exportedToPluginToken);
                _exportedToPluginToken = null;
            }
        }

        /// <summary>
        /// Each helper skips a null token, so Dispose can run after handlers have already
        /// unsubscribed, or more than once.
        /// </summary>
        public void Dispose()
        {
            UnsubscribeFromEffectUpdates();
            UnsubscribeFromAdjustmentPasted();
            UnsubscribeFromExport();
            UnsubscribeFromPluginExport();
        }
    }
}
