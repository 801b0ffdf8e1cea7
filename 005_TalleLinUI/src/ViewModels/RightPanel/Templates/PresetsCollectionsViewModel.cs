/*
 * Tab view model that holds preset collections and tracks at most one current preset across all of
 * them. On opening, it selects the preset named by the provider's current preset info. It also
 * subscribes to the image creator's cache-cleared event and builds previews for every preset.
 * CheckSelection keeps the selection in step with later preset info. The selection command either
 * records a selection or cancels running presets and applies the chosen one. Leaving the tab
 * cancels and clears the selection and drops the subscription.
 */
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.ViewModels.RightPanel.Templates.Base;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Common.Extensions;
using Prism.Commands;
using Common.Localizer.Helpers;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Infrastructure.Common.Collections;
using TalleLin.Core.Templates.Factories;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
	/// <summary>
	/// Вью модель коллекций пресетов
	/// </summary>
	public class PresetsCollectionsViewModel : BasePresetsTab
	{
		#region Private Fields

		private readonly ITemplateImageCreator _presetImageCreator;
		private readonly IPresetsProvider _presetsProvider;

		/// <summary>
		/// The preset treated as current across all collections; null when nothing is selected.
		/// </summary>
		private PresetViewModel _currentPresetViewModel;
		private bool _isShowInfo;

		private DelegateCommand<PresetViewModel> _selectionChangedCommand;
		
		#endregion

		#region Public Properties

		public bool IsShowInfo
		{
			get => _isShowInfo;
			set => SetProperty(ref _isShowInfo, value);
		}

		/// <summary>
		/// Empty here; list subclasses override it with their own hint text.
		/// </summary>
		public virtual string InfoHint => string.Empty;
        
        /// <summary>
        /// Составные пресетов
        /// </summary>
        public ObservableCollection<CollectionViewModel> Collections { get; set; }

        /// <summary>
        /// Created on first access and reused afterwards, so bindings always see the same command
        /// instance.
        /// </summary>
        public DelegateCommand<PresetViewModel> SelectionChangedCommand =>
	        _selectionChangedCommand ??= new DelegateCommand<PresetViewModel>(OnSelectionChanged);

        #endregion

        #region Constructors

        /// <summary>
        /// The display name comes from the enum description, and each instance gets a fresh random
        /// identifier.
        /// </summary>
        public PresetsCollectionsViewModel(PresetType type,
            IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, IPresetsProvider presetsProvider)
            : this(type, type.GetDescription(), items, presetImageCreator, Guid.NewGuid().ToString(), presetsProvider) { }

        /// <summary>
        /// For configured categories, both the name and the identifier come from the category
        /// config.
        /// </summary>
        public PresetsCollectionsViewModel(PresetType type, ICategoryConfig categoryConfig, 
            IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, IPresetsProvider presetsProvider)
            : this(type, categoryConfig.Name, items, presetImageCreator, categoryConfig.Identifier, presetsProvider) { }

        /// <summary>
        /// Конструктор для коллекций
        /// </summary>
        private PresetsCollectionsViewModel(PresetType type, string name, 
            IEnumerable<CollectionViewModel> items, ITemplateImageCreator presetImageCreator, string identifier,
            IPresetsProvider presetsProvider) : base(type, name, identifier)
        {
			// Starts true; PresetsListViewModel recomputes it right after construction through the
			// virtual UpdateIsShowInfo.
			IsShowInfo = true;
			_presetsProvider = presetsProvider;
			_presetImageCreator = presetImageCreator;
			// The items are copied into a new ObservableCollection, so later changes to the passed
			// sequence are not seen here.
			Collections = new ObservableCollection<CollectionViewModel>(items);
        }

        #endregion

        #region Public Methods        
		public override void OnNavigateTo()
		{
			// The selection is restored from the provider's current preset before the base
			// navigation runs.
			TrySelectCurrentPreset(_presetsProvider.GetCurrentPresetInfo());
			base.OnNavigateTo();

			// The subscription lasts only while the tab is shown and is removed in OnNavigateFrom.
			// Calls must be paired, or the handler is added twice.
			_presetImageCreator.CachedCleared += OnCachedCleared;

			GenerateTemplatesPreview();
		}

		public override void OnNavigateFrom()
		{
			DeselectPreviousPresets();
			_presetImageCreator.CachedCleared -= OnCachedCleared;
			base.OnNavigateFrom();
		}

        public void DeselectPreviousPresets()
        {
            _currentPresetViewModel = null;

			Collections?.SelectMany(collection => collection.PresetsList).Where(preset => preset.IsInProcess || preset.IsSelected).ForEachNullSafe(preset=> preset.CancelApplying());
			// ToList materializes the matches before SelectedPreset is cleared, so the filter is
			// not evaluated while it is being changed.
			Collections.Where(collection => collection.SelectedPreset != null).ToList().ForEachNullSafe(x => x.SelectedPreset = null);
		}

		public override void RemoveSelection() => DeselectPreviousPresets();

		public override void CheckSelection(PresetInfo presetInfo)
		{
			// если ранее был выбран пресет, и сейчас удалили пресет из активных слоев - резетим
			var uuid = presetInfo.Uuid;
			// Example: preset A is current and the active layers no longer carry a preset (empty
			// Uuid), so A is cancelled and cleared.
			if (_currentPresetViewModel != null && uuid.IsNullOrEmpty())
			{
				DeselectPreviousPresets();
			}

			// если Uuid наложения не пустой
			if (!uuid.IsNullOrEmpty())
			{
				// если такого пресета еще не был выбран - выбираем его
				if (_currentPresetViewModel is null || !_currentPresetViewModel.IsSamePresetInfo(presetInfo))
				{
					// A new or different Uuid triggers a search. The same preset info as the
					// current one is left alone.
					TrySelectCurrentPreset(presetInfo);
				}
			}
		}
        #endregion
        
        #region Protected Methods

        protected void SelectNewPreset(PresetViewModel presetViewModel)
		{
			// Requires at least one collection. The preset goes to the top of the first collection
			// and becomes its selection and the current preset.
			Collections[0].PresetsList.Insert(0, presetViewModel);

			Collections[0].SelectedPreset = presetViewModel;
			presetViewModel.SelectCurrent();
			_currentPresetViewModel = presetViewModel;
		}

		protected virtual void UpdateIsShowInfo()
		{
			// Only the first collection counts. For collections [[], [a]], the hint is shown.
			IsShowInfo = Collections == null
			                || !Collections.Any()
			                || !Collections[0].PresetsList.Any();
		}

		#endregion
		
		#region Private Methods

        /// <summary>
        /// Выбрать текущий пресет
        /// </summary>
        private void TrySelectCurrentPreset(PresetInfo presetInfo)
        {
	        bool isPresetFound = false;

	        foreach (var collection in Collections)
	        {
		        // The Guid is compared case-insensitively. A null Uuid matches nothing, because
		        // the model's lowered Guid is compared with null.
		        var preset = collection.PresetsList
			        .FirstOrDefault(x => x.Model.Guid.ToLower() == presetInfo.Uuid?.ToLower());

		        if (preset != null)
		        {
			        // Other presets are cancelled only when a different preset is found.
			        // Reselecting the current one keeps its state.
			        if (_currentPresetViewModel != preset)
			        {
				        DeselectPreviousPresets();
			        }

			        preset.SelectCurrent();

	                collection.SelectedPreset = preset;
			        _currentPresetViewModel = preset;
			        preset.SetAmount(presetInfo.Amount);
			        isPresetFound = true;

			        // The search stops at the first collection that contains the preset.
			        break;
		        }
	        }

            // If no preset matches, the previous current preset is cleared.
            if (!isPresetFound && _currentPresetViewModel != null)
                DeselectPreviousPresets();
        }

		/// <summary>
		/// Действия при выборе пресета
		/// </summary>
		private void OnSelectionChanged(PresetViewModel presetViewModel)
		{
			if (presetViewModel != null && Collections != null)
			{
				// If the preset already reports itself as selected, it only becomes its
				// collection's SelectedPreset when that collection has none yet.
				if (presetViewModel.IsSelected)
				{					
					var collection = Collections.FirstOrDefault(preset => preset.PresetsList.Contains(presetViewModel));

					if (collection != null && collection.SelectedPreset == null)
					{
						collection.SelectedPreset = presetViewModel;
					}
				}
				else
				{
					// Otherwise every running or selected preset is cancelled first, then this one
					// is applied.
					Collections.SelectMany(collection => collection.PresetsList).Where(preset => preset.IsInProcess || preset.IsSelected).ForEachNullSafe(preset => preset.CancelApplying());
					ApplyPreset(presetViewModel);
				}
			}

			// This runs even for a null argument. In that case every collection's selection is
			// cleared and the current preset is reset.
			SetCurrentPreset(presetViewModel);
		}

		/// <summary>
		/// Установка текущего выбранного пресета
		/// </summary>
		/// <param name="presetViewModel">Выбранный пресет</param>
		private void SetCurrentPreset(PresetViewModel presetViewModel)
		{
			// Clears the selection in every collection that holds a different preset, so only the
			// one holding this preset keeps it.
			var unselectedPresets = Collections.Where(collection => collection.SelectedPreset != presetViewModel && collection.SelectedPreset != null).ToList();
			if (unselectedPresets.Count > 0)
				unselectedPresets.ForEachNullSafe(x => x.SelectedPreset = null);

			// A newly chosen preset is only recorded. A repeated call with the same preset selects
			// it again, unless it is still applying.
			if (_currentPresetViewModel != presetViewModel)
			{
				_currentPresetViewModel = presetViewModel;
				return;
			}

			if(_currentPresetViewModel != null && !_currentPresetViewModel.IsInProcess)
				_currentPresetViewModel.SelectCurrent();
		}

		private void ApplyPreset(PresetViewModel presetViewModel)
		{
			presetViewModel.ApplyPreset();
		}

		/// <summary>
		/// Регенерируем превью пресетов
		/// </summary>
		private void OnCachedCleared()
		{
			GenerateTemplatesPreview();
		}

		/// <summary>
		/// Генерируем превью пресетов
		/// </summary>
		private void GenerateTemplatesPreview()
		{
			// Models from all collections are sent in one call, so the previews are rebuilt for
			// every preset in the tab.
			var all = Collections.SelectMany(x => x.PresetsModelsList).ToExtendedReadOnly();
			_presetImageCreator.GenerateTemplatesPreview(all);
		}

		#endregion
	}
}
