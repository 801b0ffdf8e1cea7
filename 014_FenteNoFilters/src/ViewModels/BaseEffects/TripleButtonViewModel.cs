/*
 * View model for an effect parameter chosen from a row of buttons whose index is the parameter
 * value. Choosing an index from 1 up to the last one marks that button in progress, disables the
 * others and raises ParamRenderStarted. ResetButtonsProgress clears these states later.
 * UpdateSelectedButton rebuilds the selection from the model value and shows it in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;
using CyraTo;
using Common.Core.DataModels.Layers;

namespace FenteNo.Filters.ViewModels.BaseEffects
{
    public class TripleButtonViewModel : BaseEffectViewModel
    {
        private readonly EffectModel _model;
        private readonly LayerInfo _layerInfo;
        private readonly IPerformanceLogger _performanceLogger;

        private bool _isShowed;
        public ObservableCollection<ProgressButtonViewModel> Values { get; }
        private ProgressButtonViewModel _selectedButton;
        
        /// <summary>
        /// Compares with == against DefaultLayerInfo.RawLayerInfo.
        /// </summary>
        public override bool IsRaw => _layerInfo == DefaultLayerInfo.RawLayerInfo;

        private string _header;
        public event Action ParamRenderStarted;

        public bool IsShowed
        {
            get => _isShowed;
            set => SetProperty(ref _isShowed, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public TripleButtonViewModel(EffectModel model, List<string> values, LayerInfo layerInfo)
            : base(model)
        {
            _isShowed = true;
            _model = model;
            _layerInfo = layerInfo;
            _performanceLogger = LoggersFactory.CreatePerformanceLogger();

            // Each string becomes a button with a translated label; a null list gives an empty
            // collection.
            Values = new ObservableCollection<ProgressButtonViewModel>(values?.Select(x => new ProgressButtonViewModel(x.Translate())) ?? Enumerable.Empty<ProgressButtonViewModel>());
        }

        public override void SetIsVisible(bool isVisible)
        {
            IsShowed = isVisible;
        }

        public void UpdateSelectedButtonProgress(bool isInProgress)
        {
            _selectedButton?.SetInProgress(isInProgress);
            // With true the other buttons are disabled, with false they are enabled again; the
            // selected button only changes its progress state.
            Values.Except(_selectedButton.ToSingleItemList()).ForEachNullSafe(x => x.IsEnabled = !isInProgress);
        }
        
        protected override void UpdateValueCommandExecute(double? update)
        {
            _performanceLogger?.WriteLogStart(Model?.GetParentFilterName(), true);

            // A null update gives -1 and a fractional one is truncated: 2.7 gives 2, which with
            // three buttons selects the last one. Index 0 selects no button, but UpdateValue still
            // runs.
            int selectedIndex = update.HasValue ? (int)update.Value : -1;
            if (selectedIndex > 0 && selectedIndex < Values.Count)
            {
                _selectedButton = Values[selectedIndex];
                _selectedButton.SetInProgress(true);
                Values.Except(_selectedButton.ToSingleItemList()).ForEachNullSafe(x => x.IsEnabled = false);
                ParamRenderStarted?.Invoke();
            }

            if (update is not null)
            {
                UpdateValue(update.Value, false);
            }
        }
        
        public void ResetButtonsProgress()
        {
            Values.ForEachNullSafe(x =>
            {
                x.IsInProgress = false;
                x.IsEnabled = true;
            });
        }

        public void UpdateSelectedButton()
        {
            ResetButtonsProgress();
            // If the model value is out of range, the previous _selectedButton stays selected and
            // is the one marked in progress.
            int selectedIndex = (int)_model.Value;
            if (selectedIndex > 0 && selectedIndex < Values.Count)
            {
                _selectedButton = Values[selectedIndex];
            }
            UpdateSelectedButtonProgress(true);
        }

        public void ResetSelection()
        {
            // Forgets the selection only; the buttons' progress and enabled states are left as
            // they are.
            _selectedButton = null;
        }

        public void AddHeader(string header)
        {
            Header = header;
        }
    }
}
