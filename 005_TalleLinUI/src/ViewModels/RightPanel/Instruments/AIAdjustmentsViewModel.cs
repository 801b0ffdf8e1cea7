/*
 * A right-panel instrument entry with no behavior of its own beyond display. It cannot expand and
 * hides the quick-compare toggle and the background, and its expand, collapse, delete and
 * quick-compare hooks do nothing. It gives the base class NavigationToViewEnum.Undefined as its
 * view and true as the last constructor flag, and returns an empty context menu.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;

using Common.UI.Interfaces.MenuItems;
using FenteNo.Filters.Edits;
using FenteNo.Filters.ViewModels.Base;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Localizer.Helpers;
using Common.Core.Interfaces.Instruments;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments
{
	public class AIAdjustmentsViewModel : InstrumentViewModel
	{
		private readonly IEditsManager _editsManager;
		private bool _isMouseOver;

		public override string Name => TranslatorExtension.Translate("Aperty Adjustments");

		public override bool IsQuickCompareVisible => false;

		public override bool DisplayBackground => false;

		public override bool IsCanExpand => false;

		public bool IsMouseOver
		{
			get => _isMouseOver;
			// Goes through SetProperty so that views bound to IsMouseOver are notified when the
			// hover state changes.
			set => SetProperty(ref _isMouseOver, value);
		}

		public AIAdjustmentsViewModel(
			IInstrumentModel model,
			string parentPanelName,
			IInstrumentCollapser collapser,
			IEditsManager editsManager,
			ICommonSettings commonSettings,
			IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(
			NavigationToViewEnum.Undefined,
			parentPanelName,
			collapser,
			model,
			commonSettings,
			featuresDiscoverabilityHelper,
			true)
		{
			_editsManager = editsManager;
		}

		protected override void StartExpand(bool isUserExpandFilter)
		{
		}

		protected override void ExpandFinished()
		{
		}

		/// <summary>
		/// Returns an already completed task, so an awaiting collapse goes on at once with nothing
		/// left to finish.
		/// </summary>
		protected override Task FinishCollapseAsync()
		{
			return Task.CompletedTask;
		}

		protected override void DeleteCommandExecute()
		{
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
