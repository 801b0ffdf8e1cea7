/*
 * Connects an erase-controls model to UI commands and to the app-wide shortcut mediator. Init
 * points the mediator's brush-size and erase-mode commands at this model instance, so those
 * shortcuts act on it. EraseCommand wraps the model's synchronous Erase in a performance log entry
 * and a blocking progress overlay published through the event aggregator. Both commands are
 * created lazily on first access.
 */
using System.Windows.Input;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Interfaces.Loggers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.Edits;
using TalleLin.UI.Models.Modes.Erase;

namespace TalleLin.UI.ViewModels.RightPanel.Instruments.Erase;

public class EraseControlsViewModel : ObservableItem
{
    private const string _instrumentName = "Erase";

    private readonly IEventAggregator _eventAggregator;
    private readonly IEditsManager _editsManager;

    private EraseControlsModel _model;
    private DelegateCommand _eraseCommand;
    private DelegateCommand _clearMaskCommand;

    private IPerformanceLogger _logger;

    /// <summary>
    /// Built on first read and reused afterwards. The concrete DelegateCommand type lets
    /// EraseInstrumentViewModel call Execute() with no parameter.
    /// </summary>
    public DelegateCommand EraseCommand => _eraseCommand ??= new DelegateCommand(EraseCommandExecute);

    public ICommand ClearMaskCommand => _clearMaskCommand ??= new DelegateCommand(ClearMaskCommandExecute);

    public EraseControlsViewModel(EraseControlsModel model, IEditsManager editsManager)
    {
        _model = model;
        _editsManager = editsManager;
        // The aggregator comes from the shared static container, not from a constructor argument.
        _eventAggregator = EventContainer.EventInstance.EventAggregator;
        Init();
    }

    public void ChangeEraseMode() { _model.ChangeEraseMode(); }

    private void Init()
    {
        _logger = LoggersFactory.CreatePerformanceLogger();
        // The mediator commands are shared, so each new instance overwrites their delegates.
        // Shortcuts then reach the model of whichever instance was built last.
        ICommonCommandMediatorContainer mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        mediator.ModesCommands.DecreaseBrushSizeErase.ActionExecute = _model.DescreaseBrushSize;
        mediator.ModesCommands.IncreaseBrushSizeErase.ActionExecute = _model.IncreaseBrushSize;
        mediator.ModesCommands.DecreaseBrushSizeErase.FunctionCanExecute = _model.CanDescreaseBrushSize;
        mediator.ModesCommands.IncreaseBrushSizeErase.FunctionCanExecute = _model.CanIncreaseBrushSize;
        mediator.ModesCommands.ChangeEraseMode.ActionExecute = _model.ChangeEraseMode;
        mediator.ModesCommands.ChangeEraseMode.FunctionCanExecute = _model.CanChangeEraseMode;
    }

    private void EraseCommandExecute()
    {
        _logger.WriteLogStart(_instrumentName + " Apply", false);
        // ShowProgress and HideProgress bracket the synchronous Erase call. If Erase throws,
        // neither HideProgress nor WriteLogEnd runs.
        _eventAggregator.GetEvent<ShowProgress>().Publish(new BlockingProgressInfo(TranslatorExtension.Translate("Applying Erase...")));
        _model.Erase();
        _eventAggregator.GetEvent<HideProgress>().Publish();
        _logger.WriteLogEnd(_instrumentName + " Apply");
    }

    private void ClearMaskCommandExecute()
    {
        _model.ClearMask();
    }
}
