/*
 * Holds the clone-stamp brush state and pushes it to L5CloneStampModel. One cloned
 * InstrumentBrushPresetViewModel, SelectedOption, carries size, softness and opacity. Any property
 * change on it re-sends the whole preset to the model. The BrushSizeChanged, SoftnessChanged and
 * OpacityChanged events report new values so sliders elsewhere can follow. Init wires the
 * mediator's keyboard commands for size, softness and done to this instance. A saved preset is
 * captured on leaving the tool and sent to the model again on returning.
 */
using Common.Infrastructure.Modes;
using System;
using TalleLin.UI.Models.Modes.CloneStamp;
using Common.Brush.Models;
using Common.Brush.ViewModels;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Cursors;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Cursors.DynamicCursors;
using Common.MVVM;
using Prism.Commands;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments.CloneStamp
{
    public class CloneStampControlsViewModel : ObservableItem
    {
        /// <summary>
        /// This is the step used by the size shortcuts; BrushSizeHelper decides how the step is
        /// applied and clamped.
        /// </summary>
        private const int DefaultSizeStep = 12;
        /// <summary>
        /// Softness shortcuts move by this amount and clamp to 0 and MaxSoftness.
        /// </summary>
        private const int DefaultSoftnessStep = 10;

        private readonly L5CloneStampModel _model;
        private InstrumentBrushPresetViewModel _selectedOption;
        /// <summary>
        /// This is a snapshot of opacity, size and softness only, taken by SavePreset and sent to
        /// the model by LoadPreset.
        /// </summary>
        private BrushPresetModel _savedPreset;
        private bool _isDrawMode = true;
        private string _selectedLayoutName;
        private NavigationToViewEnum _currentMaskMode;
        private BrushSizeHelper _helper;
        private DelegateCommand _doneCommand;

        public event Action<int> BrushSizeChanged;
        public event Action<int> SoftnessChanged;
        public event Action<int> OpacityChanged;
        public DynamicRoundCursor RoundCursor { get; } = new DynamicRoundCursor();

        public CloneStampControlsViewModel(L5CloneStampModel model)
        {
            _model = model.OrThrowIfNull(nameof(model));
            Init();
        }

        public InstrumentBrushPresetViewModel SelectedOption
        {
            get => _selectedOption;
            private set
            {
                // The check compares references, so assigning the same instance skips both the
                // notification and the push to the model.
                if (_selectedOption == value)
                {
                    return;
                }

                _selectedOption = value;
                RaisePropertyChanged(nameof(SelectedOption));
                UpdateBrushSettings();
            }
        }

        public NavigationToViewEnum CurrentMaskMode
        {
            get => _currentMaskMode;
            set => SetProperty(ref _currentMaskMode, value);
        }

        public string SelectedLayoutName {
            get => _selectedLayoutName;
            set => SetProperty(ref _selectedLayoutName, value);
        }

        public bool IsDrawMode
        {
            get => _isDrawMode;
            // There is no equality check here, so every assignment sends the brush mode to the
            // model and resets the cursor hotspot.
            set
            {
                _isDrawMode = value;
                _model.SetBrushMode(value ? BrushModesEnum.Draw : BrushModesEnum.Erase);

                RoundCursor.SetHotspot(_isDrawMode ? HotspotType.AdjusmentsBrushDrawMode : HotspotType.AdjusmentsBrushEraseMode);

                RaisePropertyChanged(nameof(IsDrawMode));
            }
        }

        public DelegateCommand DoneCommand => _doneCommand ??= 
            new DelegateCommand(DoneCommandExecute);

        /// <summary>
        /// The cast truncates, so a slider value of 12.7 gives size 12.
        /// </summary>
        public void ChangeSize(double value) => SelectedOption.Size = (int)value;

        public void ChangeOpacity(double value) => SelectedOption.Opacity = (int)value;

        public void ChangeSoftness(double value) => SelectedOption.Softness = (int)value;

        /// <summary>
        /// Sends the current preset to the model first, then reports each value so the sliders
        /// match what the model received.
        /// </summary>
        public void UpdateBrushSettings()
        {
            _model.SetBrushSettings(SelectedOption.Model);
            BrushSizeChanged?.Invoke(SelectedOption.Size);
            SoftnessChanged?.Invoke(SelectedOption.Softness);
            OpacityChanged?.Invoke(SelectedOption.Opacity);
        }

        /// <summary>
        /// The events are raised again after the assignments, so listeners see the defaults even if
        /// no property change reaches them.
        /// </summary>
        public void SetDefaults()
        {
            SelectedOption.Opacity = InstrumentBrushPresetViewModel.DefaultOpacity;
            SelectedOption.Size = InstrumentBrushPresetViewModel.DefaultSize;
            SelectedOption.Softness = InstrumentBrushPresetViewModel.DefaultSoftness;
            BrushSizeChanged?.Invoke(SelectedOption.Size);
            SoftnessChanged?.Invoke(SelectedOption.Softness);
            OpacityChanged?.Invoke(SelectedOption.Opacity);
        }

        public void Reset()
        {
            _model.Reset();
        }

        /// <summary>
        /// SavePreset must run after SelectBrushPreset, because it reads SelectedOption and
        /// LoadPreset needs a preset to send.
        /// </summary>
        private void Init()
        {
            _helper = new BrushSizeHelper();

            RoundCursor.SetHotspot(HotspotType.Default);
            SelectBrushPreset(new InstrumentBrushPresetViewModel(RoundCursor)
            {
                Image = default,
                Opacity = InstrumentBrushPresetViewModel.DefaultOpacity,
                Size = InstrumentBrushPresetViewModel.DefaultSize,
                Softness = InstrumentBrushPresetViewModel.DefaultSoftness
            });
            SavePreset();

            var mCmdUI = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // The clone-stamp shortcuts on the shared mediator now call into this instance, and
            // the can-execute checks stop size changes at the helper's limits.
            mCmdUI.ModesCommands.IncreaseBrushSizeCnS.ActionExecute = IncreaseBrushSize;
            mCmdUI.ModesCommands.DecreaseBrushSizeCnS.ActionExecute = DecreaseBrushSize;
            mCmdUI.ModesCommands.IncreaseBrushSizeCnS.FunctionCanExecute = CanIncreaseBrushSize;
            mCmdUI.ModesCommands.DecreaseBrushSizeCnS.FunctionCanExecute = CanDecreaseBrushSize;

            mCmdUI.ModesCommands.IncreaseBrushSoftnessCnS.ActionExecute = IncreaseBrushSoftness;
            mCmdUI.ModesCommands.DecreaseBrushSoftnessCnS.ActionExecute = DecreaseBrushSoftness;

            mCmdUI.ModesCommands.CloneStampDone.ActionExecute = DoneCommandExecute;
        }

        private void DecreaseBrushSize()
        {
            SelectedOption.Size = _helper.DecreaseBrushSize(SelectedOption.Size, DefaultSizeStep);
            BrushSizeChanged?.Invoke(SelectedOption.Size);
        }
        private void IncreaseBrushSize()
        {
            SelectedOption.Size = _helper.IncreaseBrushSize(SelectedOption.Size, DefaultSizeStep);
            BrushSizeChanged?.Invoke(SelectedOption.Size);
        }

        private bool CanDecreaseBrushSize() => SelectedOption.Size > _helper.MinBrushSize;
        private bool CanIncreaseBrushSize() => SelectedOption.Size < _helper.MaxBrushSize;

        private void DecreaseBrushSoftness()
        {
            // At or below one step the value goes to 0 instead of below it. For example, 7 becomes
            // 0 and 25 becomes 15.
            if (SelectedOption.Softness <= DefaultSoftnessStep)
            {
                SelectedOption.Softness = 0;
            }
            else
            {
                SelectedOption.Softness -= DefaultSoftnessStep;
            }
            SoftnessChanged?.Invoke(SelectedOption.Softness);
        }

        private void IncreaseBrushSoftness()
        {
            // Within one step of MaxSoftness the value snaps to the maximum. For example,
            // MaxSoftness minus 4 becomes MaxSoftness instead of going past it.
            if (SelectedOption.Softness >= InstrumentBrushPresetViewModel.MaxSoftness - DefaultSoftnessStep)
            {
                SelectedOption.Softness = InstrumentBrushPresetViewModel.MaxSoftness;
            }
            else
            {
                SelectedOption.Softness += DefaultSoftnessStep;
            }
            SoftnessChanged?.Invoke(SelectedOption.Softness);
        }

        internal void OnNavigateTo()
        {
            // The mask mode is always set to MaskErase on entry, and then the saved preset is sent
            // to the model.
            CurrentMaskMode = NavigationToViewEnum.MaskErase;
            LoadPreset();
        }

        internal void OnNavigateFrom()
        {
            SavePreset();
        }

        internal void ChangeBrushSize(int delta)
        {
            SelectedOption.Size = _helper.ChangeBrushSize(SelectedOption.Size, delta);
            BrushSizeChanged?.Invoke(SelectedOption.Size);
        }

        private void SavePreset()
        {
            _savedPreset = new BrushPresetModel
            {
                Opacity = SelectedOption.Opacity,
                Size = SelectedOption.Size,
                Softness = SelectedOption.Softness,
            };
        }

        private void SelectBrushPreset(InstrumentBrushPresetViewModel newSelection)
        {
            // The preset is cloned, so later edits never change the instance the caller passed in.
            SelectedOption = newSelection.Clone() as InstrumentBrushPresetViewModel;
            // Any property change on the option, whatever its name, sends all settings to the
            // model and raises all three value events.
            SelectedOption.PropertyChanged += (s, a) =>
            {
                UpdateBrushSettings();
            };
        }

        private void LoadPreset()
        {
            // The model gets the saved snapshot, but the events carry SelectedOption's current
            // values.
            _model.SetBrushSettings(_savedPreset);
            BrushSizeChanged?.Invoke(SelectedOption.Size);
            SoftnessChanged?.Invoke(SelectedOption.Softness);
            OpacityChanged?.Invoke(SelectedOption.Opacity);
        }

        private void DoneCommandExecute()
        {
            // Navigation back to image editing is started and its task is not waited on.
            NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.ImageEditing);
        }
    }
}
