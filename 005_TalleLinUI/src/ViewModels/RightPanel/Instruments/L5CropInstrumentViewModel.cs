/*
 * Crop instrument for the right panel that wraps a CropImageModel, lists a crop-mode control and
 * the flip/rotate buttons, and switches the app into its crop module while it is open. The model's
 * change events and the aggregator's FlipRotateChanged event all end in RaiseInstrumentChanged,
 * which refreshes IsFilterChanged. Entering the filter panel or reopening the parent marks this
 * instrument as the collapser's masking instrument and navigates to Mode, but only while it is
 * expanded; leaving navigates to Undefined and clears the mark. Collapsing applies the crop frame,
 * so Apply is a collapse and Discard reverts the frame first.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Prism.Events;

using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Base;
using FenteNo.Instruments.ViewModels.Crop;
using Common.Crop.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Common.Core.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments
{
	public class L5CropInstrumentViewModel : InstrumentViewModel
	{
		private const string _applyAutomationId = "apply_crop_ai_btn";
		private readonly CropImageModel _cropModel;
		private readonly FlipRotateButtonsViewModel _flipRotateButtonsViewModel;
		private readonly IHintExecutor _hintExecutor;
		private readonly INavigationManager _navigationManager;
		private readonly IInstrumentCollapser _collapser;
		private readonly ICommonSettings _commonSettings;
		private bool _isMouseOver;
		private CropModeViewModel _cropModeViewModel;

		public override string Name => TranslatorExtension.Translate("Crop");

		public override bool IsQuickCompareVisible => false;

		public override bool DisplayBackground => false;

		/// <summary>
		/// Read live from the model rather than stored, so bindings see a new value only after
		/// RaiseInstrumentChanged raises the change for it.
		/// </summary>
		public override bool IsFilterChanged => _cropModel.IsCropChanged();

		public bool IsMouseOver
		{
			get => _isMouseOver;
			set => SetProperty(ref _isMouseOver, value);
		}

		public L5CropInstrumentViewModel(
			CropImageModel cropImageModel,
			string parentPanelName,
			IInstrumentCollapser collapser,
			IEventAggregator eventAggregator,
			IHintExecutor hintExecutor,
			INavigationManager navigationManager,
			ICommonSettings commonSettings,
			IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(
				NavigationToViewEnum.Crop,
				parentPanelName,
				collapser,
				cropImageModel,
				commonSettings,
				featuresDiscoverabilityHelper,
				true)
		{
			_collapser = collapser;
			_cropModel = cropImageModel;
			_commonSettings = commonSettings;
			_hintExecutor = hintExecutor;
			_navigationManager = navigationManager;

			cropImageModel.ModifiedChanged += OnCropModifiedChanged;
			cropImageModel.UpdateIsCropChanged += RaiseInstrumentChanged;
			eventAggregator.GetEvent<FlipRotateChanged>().Subscribe((_ =>
			{
				OnFlipRotateChanged();
				return;
			}));
			// Must be built before InitItems, which adds this instance to Items; swapping the two
			// lines would put null into the list.
			_flipRotateButtonsViewModel = new FlipRotateButtonsViewModel(hintExecutor, _cropModel);
			InitItems(cropImageModel);

			// The crop shortcuts: C opens the crop tool, Enter applies and Esc discards its frame.
			var modes = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
			// The mediator is shared, so these assignments replace any handlers set before them,
			// and the most recently constructed crop instrument owns the shortcuts.
			modes.Crop.ActionExecute = () => _hintExecutor.NavigateToFilter(FilterType);
			modes.ApplyCrop.ActionExecute = ApplyCrop;
			// Enter and Esc are enabled only while the navigation manager's current module is this
			// instrument's Mode.
			modes.ApplyCrop.FunctionCanExecute = () => _navigationManager.IsCurrentModule(Mode);
			modes.DiscardCrop.ActionExecute = DiscardCrop;
			modes.DiscardCrop.FunctionCanExecute = () => _navigationManager.IsCurrentModule(Mode);
		}


		protected override void ExpandFinished()
		{
			base.ExpandFinished();
			// IsFilterChanged is refreshed after the base work. The masking instrument is set only
			// when the navigation manager reports crop mode, and the filter is then removed from
			// the settings' collapsed list, the reverse of FinishCollapseAsync.
			RaiseInstrumentChanged();

			if (!_navigationManager.IsNotCropMode())
			{
				_collapser.SetCurrentMaskingInstrument(this);
			}

			_commonSettings.DeleteCollapsedFilters(FilterType, 0);
		}

		/// <summary>
		/// Done: the collapse applies the crop frame.
		/// </summary>
		protected override Task FinishCollapseAsync()
		{
			_cropModel.ApplyCrop();
			_collapser.SetCurrentMaskingInstrument(null);
			_commonSettings.AddCollapsedFilters(FilterType, 0);
			return base.FinishCollapseAsync();
		}

		private void OnCropModifiedChanged()
		{
			RaiseInstrumentChanged();
		}

		private void InitItems(CropImageModel cropImageModel)
		{
			_cropModeViewModel = new CropModeViewModel(cropImageModel, _hintExecutor);
			Items.Add(_cropModeViewModel);
			Items.Add(new MarginItemViewModel(MarginItemsEnum.AfterCropMode));
			Items.Add(_flipRotateButtonsViewModel);
			Items.Add(new MarginItemViewModel(MarginItemsEnum.AfterFlipRotateButtons));
		}

		/// <summary>
		/// This is async void because it is bound as the ApplyCrop action; callers get control back
		/// at the first await and cannot see when the collapse ends.
		/// </summary>
		private async void ApplyCrop()
		{
			await CollapseAsync();
		}

		private void DiscardCrop()
		{
			// The frame is reverted before the collapse, and FinishCollapseAsync then applies the
			// model, so the reverted frame is the one that gets applied.
			_cropModel.DiscardCrop();
			ApplyCrop();
		}

		public override void NavigateToFilterPanel()
		{
			_collapser.SetCurrentMaskingInstrument(this);
			base.NavigateToFilterPanel();
			EnterCrop();
		}

		public override void NavigateFromFilterPanel()
		{
			_collapser.SetCurrentMaskingInstrument(null);
			base.NavigateFromFilterPanel();
			ExitCrop();
		}

		public override void ParentPanelClosed()
		{
			ExitCrop();
		}

		public override void ParentPanelOpened()
		{
			EnterCrop();
		}

		private void EnterCrop()
		{
			if (IsCollapsed == false)
			{
				_collapser.SetCurrentMaskingInstrument(this);
				_navigationManager.NavigateToModuleAsync(Mode);
			}
		}

		private void ExitCrop()
		{
			// Leaves only when crop is the current module, so closing never navigates away from
			// another module.
			if (_navigationManager.IsCurrentModule(Mode))
			{
				_navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Undefined);
				_collapser.SetCurrentMaskingInstrument(null);
			}
		}
	
		protected override void DeleteCommandExecute()
		{
			Delete();
		}
		
		private void Delete()
		{
			_cropModel.Reset();
		}

		private void RaiseInstrumentChanged()
		{
			RaisePropertyChanged(nameof(IsFilterChanged));
		}

		private void OnFlipRotateChanged()
		{
			RaiseInstrumentChanged();
		}

		protected override void QuickCompareCommandExecute(bool? isQuickCompare)
		{
		}

		public override ObservableCollection<ICommonMenuItem> GetContextMenu()
		{
			return new ObservableCollection<ICommonMenuItem>();
		}
	}
}
