/*
 * Supports the view shown for a selected image that cannot be displayed. It picks a header and
 * description depending on whether the image's path is reachable, and offers a command that
 * removes the image. While navigated to, it shows the storage's selected model and then follows
 * SelectedImageModelChanged on the UI thread. Navigating away drops that subscription. Removal
 * goes through node commands taken from the command mediator container at construction.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Common.Web.Licensing;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using Common.Localizer.Helpers;

namespace TalleLin.UI.ViewModels;

public class UnavailableImageViewModel : ObservableItem, INavigateAware
{
	//---------------------------------------------------------------------------------------------
	// Constants
	//---------------------------------------------------------------------------------------------
	private const string UnavailableText = "Unable to Process File";
	private const string FileNotFoundText = "File Not Found";
	private const string UnavailableDescription = "This file may be in an unsupported format or it may be corrupted.";
	private const string FileNotFoundDescription = "It may have been moved, renamed, or deleted from its original directory.";

	//---------------------------------------------------------------------------------------------
	// Fields
	//---------------------------------------------------------------------------------------------

	#region Fields
	private readonly NodeCommandManager _nodeCommands;
	private readonly IEventAggregator _eventAggregator;
	private readonly DAMStorage _storage;

	/// <summary>
	/// Set only between OnNavigateTo and OnNavigateFrom; null means there is no subscription.
	/// </summary>
	private SubscriptionToken _subscriptionImageModelChangedToken;

	private string _header;
	private string _description;
	private DelegateCommand _removeFromProjectCommand;
	#endregion

	//---------------------------------------------------------------------------------------------
	// Life Cycle
	//---------------------------------------------------------------------------------------------
	#region LifeCycle
	public UnavailableImageViewModel(DAMStorage storage, IEventAggregator eventAggregator)
	{
		_eventAggregator = eventAggregator;
		_storage = storage;
		// The node commands come from the shared mediator container rather than from the
		// constructor's parameters.
		var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
		_nodeCommands = mediator.NodeCommands;
	}
	#endregion

	//---------------------------------------------------------------------------------------------
	// Properties
	//---------------------------------------------------------------------------------------------

	#region Properties

	public string Header
	{
		get => _header;
		set => SetProperty(ref _header, value);
	}

	public string Description
	{
		get => _description;
		set => SetProperty(ref _description, value);
	}
	public DelegateCommand RemoveFromProjectCommand => _removeFromProjectCommand ??= new DelegateCommand(RemoveFromProjectCommandExecute);
	#endregion

	//---------------------------------------------------------------------------------------------
	// Methods
	//---------------------------------------------------------------------------------------------
	#region Methods

    public void OnNavigateTo()
    {
        // Shows the model selected right now before subscribing, so the text is set even if no
        // change event follows.
        SelectView(_storage.SelectedModel);
        // keepSubscriberReferenceAlive is false, so the aggregator holds only a weak reference.
        // The token lets OnNavigateFrom undo the subscription.
        _subscriptionImageModelChangedToken = _eventAggregator.GetEvent<SelectedImageModelChanged>().Subscribe(OnSelectedImageModelChanged, ThreadOption.UIThread, false);

    }

    public void OnNavigateFrom()
    {
        if (_subscriptionImageModelChangedToken != null)
        {
            _eventAggregator.GetEvent<SelectedImageModelChanged>().Unsubscribe(_subscriptionImageModelChangedToken);
            _subscriptionImageModelChangedToken = null;
        }
    }

    private void OnSelectedImageModelChanged(SelectedImageChangedParameters parameters)
    {
        // Selections with no model are ignored, and the last text stays.
        if (parameters?.SelectedModel != null)
        {
            SelectView(parameters.SelectedModel);
        }
    }

    private void SelectView(IDAMImageModel imageModel)
	{
		// An unreachable path is reported as a missing file. A reachable one is reported as a file
		// that could not be processed.
		if (!imageModel.GetIsPathAccessible())
		{
			Header = FileNotFoundText.Translate();
			Description = FileNotFoundDescription.Translate();
			return;
		}

		Header = UnavailableText.Translate();
		Description = UnavailableDescription.Translate();
	}

    #endregion

    private void RemoveFromProjectCommandExecute()
	{
		// Does nothing if the mediator gave no node commands or no remove-image command.
		_nodeCommands?.RemoveImage?.Execute();
	}
}
