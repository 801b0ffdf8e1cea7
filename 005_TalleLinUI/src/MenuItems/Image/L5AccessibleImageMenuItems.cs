/*
 * Adds a checkable histogram entry to the DAM photo menu, placed after a separator. The entry
 * appears only if the provider's histogram command can execute at the moment the menu is built.
 * The entry is created once and reused. Its check mark follows a visibility flag that the
 * constructor keeps current by subscribing to HistogramVisibilityChangedEvent. The entry's own
 * command forwards both execute and can-execute to CommandsProvider.HistogramCommand.
 */
using System.Collections.Generic;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Gallery.MenuItems.Image;

namespace TalleLin.UI.MenuItems.Image
{
	/// <summary>
	/// L5 area MMIs - DAM Photo menu
	/// </summary>
	public class L5AccessibleImageMenuItems : AccessibleImageMenuItems
	{
		private readonly string _showHistogram = "Show Histogram".Translate();
		/// <summary>
		/// Last visibility reported by the event, kept so that an entry built later starts with the
		/// right check state.
		/// </summary>
		private bool _isHistogramVisible;
		private ICommonMenuItem _histogramMenuItem;

		private DelegateCommand _histogramCommand;

		public DelegateCommand HistogramCommand
		{
			get
			{
				// Created on first read and cached, so the menu entry and any binding share one
				// command instance.
				return _histogramCommand ?? (_histogramCommand = new DelegateCommand(HistogramCommandExecute, HistogramCommandCanExecute));
			}
		}

		public L5AccessibleImageMenuItems(IEventMediatorContainer events, IEventAggregator eventAggregator, IDispatcher dispatcher, DAMStorage storage, IPluginManager pluginManager) :
			base(events, dispatcher, storage, pluginManager)
		{
			// Delivered on the UI thread because the handler changes IsChecked on a menu item.
			eventAggregator.GetEvent<HistogramVisibilityChangedEvent>().Subscribe(OnHistogramVisibilityChangedEvent, ThreadOption.UIThread);
		}

		public override List<ICommonMenuItem> InitMenuItems()
		{
			return AddGistogramMenuItem(base.InitMenuItems());
		}

		private List<ICommonMenuItem> AddGistogramMenuItem(List<ICommonMenuItem> baseMenuItems)
		{
			// Checked each time the menu is built; when it is false, neither the separator nor the
			// entry is added.
			if (CommandsProvider.HistogramCommand.CanExecute())
			{
				baseMenuItems.Add(MenuItemsSeparator);
				baseMenuItems.Add(GetGistogramMenuItem());
			}

			return baseMenuItems;
		}

		private ICommonMenuItem GetGistogramMenuItem()
		{
			if (_histogramMenuItem == null)
			{
				_histogramMenuItem = new SelectableMenuItem(_showHistogram, HistogramCommand);
			}

			// Applied again on every build, because the visibility event may have arrived before
			// the entry existed.
			_histogramMenuItem.IsChecked = _isHistogramVisible;
			return _histogramMenuItem;
		}

		private void OnHistogramVisibilityChangedEvent(bool isVisible)
		{
			_isHistogramVisible = isVisible;
			// The entry is null until the menu is first built; the flag alone carries the state
			// until then.
			if (_histogramMenuItem != null)
			{
				_histogramMenuItem.IsChecked = _isHistogramVisible;
			}
		}

		private void HistogramCommandExecute()
		{
			CommandsProvider.HistogramCommand.Execute();
		}

		private bool HistogramCommandCanExecute()
		{
			return CommandsProvider.HistogramCommand.CanExecute();
		}
	}
}
