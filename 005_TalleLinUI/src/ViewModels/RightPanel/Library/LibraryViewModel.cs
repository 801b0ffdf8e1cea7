/*
 * Library panel view model that adds search and add-referenced-folder commands to
 * LibraryViewModelBase, both routed to the shared DAM command mediator. Each command is created on
 * first read and then cached. When the node manager reports that all nodes are initialized, it
 * recolors the root nodes' icons and checks whether the catalog holds only sample images; removing
 * images repeats that check.
 */
using System.Collections.ObjectModel;

using Prism.Commands;
using Prism.Events;

using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Library.ViewModels;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Mediators;

namespace TalleLin.UI.ViewModels.RightPanel.Library
{
	public class LibraryViewModel : LibraryViewModelBase
	{
		private DelegateCommand _searchCommand;
		private DelegateCommand _addReferencedFolderCommand;
		private readonly DAMCommandMediatorContainer _mediatorContainer;
		private readonly CatalogNodesIconsColorManager _catalogNodesIconsColorManager;

		public LibraryViewModel(INodeManager nodeManager, IDispatcher dispatcher, IEventAggregator eventAggregator,
			IFilterIconsColorProvider colorProvider, IImageComposerStorage imageComposerStorage)
			: base(nodeManager, dispatcher, eventAggregator, imageComposerStorage)
		{
			_mediatorContainer = CommandMediatorContainer.Instance.GetMediator<DAMCommandMediatorContainer>();
			_catalogNodesIconsColorManager = new CatalogNodesIconsColorManager(colorProvider, dispatcher);
			nodeManager.AllNodesInitialized += OnAllNodesInitialized;
			nodeManager.ImagesRemoved += OnImagesRemoved;
		}

		public DelegateCommand SearchCommand => _searchCommand ?? (_searchCommand = new DelegateCommand(SearchCommandExecute));

		public DelegateCommand AddReferencedFolderCommand
		{
			get
			{
				return _addReferencedFolderCommand
					?? (_addReferencedFolderCommand =
						new DelegateCommand(AddReferencedFolderCommandExecute, AddReferencedFolderCommandCanExecute));
			}
		}

		private void SearchCommandExecute()
		{
			_mediatorContainer.PanelsVisibilityCommands.SearchDialogVisibilityChange.Execute();
		}

		private void AddReferencedFolderCommandExecute()
		{
			// The cast gives the null argument the FolderNodeModel type that the mediator command
			// takes.
			_mediatorContainer.NodeCommands.AddRefFolder.Execute((FolderNodeModel)null);
		}

		/// <summary>
		/// Prism's DelegateCommand does not re-query this by itself, so the button state changes
		/// only when RaiseCanExecuteChanged is called on the command.
		/// </summary>
		private bool AddReferencedFolderCommandCanExecute()
		{
			return _mediatorContainer.NodeCommands.AddRefFolder.CanExecute();
		}

		private void OnAllNodesInitialized()
		{
			// A read-only wrapper lets the color manager read the root nodes without changing
			// them.
			var rootNodeItems = new ReadOnlyObservableCollection<NodeViewModel>(RootItemsCollection);
			_catalogNodesIconsColorManager.ReinitColors(rootNodeItems);
			CheckIsOnlySampleImagesInCatalog();
		}

		private void OnImagesRemoved()
		{
			CheckIsOnlySampleImagesInCatalog();
		}
	}
}
