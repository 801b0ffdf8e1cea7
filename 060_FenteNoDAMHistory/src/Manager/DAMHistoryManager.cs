using System.Threading.Tasks;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Mediators;

namespace FenteNo.DAM.History.Manager
{
    /// <summary>
    /// Carries out the shared undo and redo (DamHistoryCommands) of the menu, the shortcuts and
    /// the develop panel. While a tool with a local history is open (erase, clone and stamp, a
    /// brush), its step is undone or redone; otherwise, with an image open in the single image
    /// view, the open tool is left and the image's step is. The step's state is dumped as an edit
    /// dumps it, so it is saved with the image, and the open tool takes its values again.
    /// </summary>
    public class DAMHistoryManager
    {
        private readonly IImageOperationManager _imageHistory;
        private readonly LocalHistoriesManager _localHistory;
        private readonly EraseHistoryManager _eraseHistory;
        private readonly CloneHistoryManager _cloneHistory;
        private readonly IHistoryNavigator _historyNavigator;
        private readonly IImageComposerStorage _composerStorage;
        private readonly INavigationManager _navigationManager;
        private readonly ICurrentInstrumentStorage _instrumentStorage;
        private readonly DAMHistoryCommandManager _commands;

        public DAMHistoryManager(IImageOperationManager imageHistory, LocalHistoriesManager localHistory, EraseHistoryManager eraseHistory,
            CloneHistoryManager cloneHistory, IHistoryNavigator historyNavigator, IImageComposerStorage composerStorage,
            INavigationManager navigationManager, ICurrentInstrumentStorage instrumentStorage)
        {
            _imageHistory = imageHistory;
            _localHistory = localHistory;
            _eraseHistory = eraseHistory;
            _cloneHistory = cloneHistory;
            _historyNavigator = historyNavigator;
            _composerStorage = composerStorage;
            _navigationManager = navigationManager;
            _instrumentStorage = instrumentStorage;

            _commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamHistoryCommands;
            _commands.Undo.ActionExecute = () => MoveAsync(true).DontAwaitLogError();
            _commands.Undo.FunctionCanExecute = () => CanMove(true);
            _commands.Redo.ActionExecute = () => MoveAsync(false).DontAwaitLogError();
            _commands.Redo.FunctionCanExecute = () => CanMove(false);

            // A step taken, another image opened, or an edit's state dumped (a step recorded).
            _imageHistory.ImageHistoryStepChanged += _ => RaiseCanExecuteChanged();
            _localHistory.LocalHistoryStepChanged += _ => RaiseCanExecuteChanged();
            _eraseHistory.LocalHistoryStepChanged += _ => RaiseCanExecuteChanged();
            _cloneHistory.LocalHistoryStepChanged += _ => RaiseCanExecuteChanged();
            _composerStorage.ComposerChanged += _ => RaiseCanExecuteChanged();
            _composerStorage.StateChanged += _ => RaiseCanExecuteChanged();
        }

        /// <summary>
        /// An image is open and the gallery is not shown.
        /// </summary>
        private bool IsImageShown => _composerStorage.CurrentImageComposer != null && !_navigationManager.IsCurrentModule(NavigationToViewEnum.Gallery);

        private bool CanMove(bool isUndo)
        {
            if (_eraseHistory.IsLocalHistoryStarted)
            {
                return isUndo ? _eraseHistory.CanUndo : _eraseHistory.CanRedo;
            }

            if (_cloneHistory.IsLocalHistoryStarted)
            {
                return isUndo ? _cloneHistory.CanUndo : _cloneHistory.CanRedo;
            }

            if (_localHistory.IsLocalHistoryStarted)
            {
                return isUndo ? _localHistory.CanUndo : _localHistory.CanRedo;
            }

            return IsImageShown && (isUndo ? _imageHistory.CanUndo : _imageHistory.CanRedo);
        }

        private async Task MoveAsync(bool isUndo)
        {
            bool isMoved;
            if (_eraseHistory.IsLocalHistoryStarted)
            {
                isMoved = await (isUndo ? _eraseHistory.UndoStepAsync() : _eraseHistory.RedoStepAsync());
            }
            else if (_cloneHistory.IsLocalHistoryStarted)
            {
                isMoved = await (isUndo ? _cloneHistory.UndoStepAsync() : _cloneHistory.RedoStepAsync());
            }
            else if (_localHistory.IsLocalHistoryStarted)
            {
                isMoved = await (isUndo ? _localHistory.UndoStepAsync() : _localHistory.RedoStepAsync());
            }
            else if (IsImageShown)
            {
                await _historyNavigator.NavigateToMoveModeAsync();
                isMoved = await (isUndo ? _imageHistory.UndoAsync() : _imageHistory.RedoAsync());
            }
            else
            {
                return;
            }

            if (isMoved)
            {
                _composerStorage.CurrentImageComposer?.DumpState();
                (_instrumentStorage.CurrentMaskingInstrument as BaseInstrumentModel)?.OnEditUpdated();
            }
        }

        private void RaiseCanExecuteChanged()
        {
            _commands.Undo.RaiseCanExecuteChanged();
            _commands.Redo.RaiseCanExecuteChanged();
        }
    }
}
