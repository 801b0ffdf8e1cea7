/*
 * Connects the top toolbar to licensing, export and popup events. It forwards license-checker
 * changes, export completion and share-popup closing to plain delegates, publishes share-popup
 * requests, and runs the export-to-plugin command. Init runs from the constructor and also assigns
 * this model's UndoHistory and RedoHistory as the ActionExecute of the shared Undo and Redo
 * mediator commands.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ExportEvents;
using Prism.Events;
using System;
using Common.Infrastructure.Mediators;
using Common.UI.Interfaces;
using Common.UI.Popups.PopupEvents;
using Common.Web.Licensing;
using FenteNo.Core.Interfaces.Tutorial;

namespace FenteNo.TopBar.Models
{
    public class TopToolbarModel
    {
        #region Fields

        private readonly IEventAggregator _eventAggregator;
       
        private ICommonCommandMediatorContainer _mediatorContainer;

        #endregion

        #region Events

        public event Action<bool> IsLiteVersionChanged;
        
        /// <summary>
        /// This is a public delegate field, not an event, so any holder can replace or invoke it;
        /// listeners should attach with += so they keep the others.
        /// </summary>
        public Action PopupShareClosed;

        public Action ExportFinished;

        public Action UserChanged;
        
        #endregion

        private readonly ILicenseChecker _licenseChecker;
        
        private readonly IHintExecutor _hintExecutor;
        
        public TopToolbarModel(IEventAggregator eventAggregator, ILicenseChecker licenseChecker, IHintExecutor hintExecutor)
        {
            _eventAggregator = eventAggregator;
            _licenseChecker = licenseChecker;
            _hintExecutor = hintExecutor;
            Init();
        }

        #region Public methods
        
        public async void RedoInHistory()
        {
            try
            {
                await System.Threading.Tasks.Task.Yield();
            }
            catch (OperationCanceledException e)
            {
                //Do nothing
            }
        }

        public async void UndoInHistory()
        {
            try
            {
                await System.Threading.Tasks.Task.Yield();
            }
            catch (OperationCanceledException e)
            {
                //Do nothing
            }
        }

        public void RedoHistory()
        {
        }

        public void UndoHistory()
        {
        }

        public void ShowPopup(bool isShow)
        {
           // Publishes isShow unchanged to PopupShareExecuteEvent subscribers; this model does not
           // track whether the popup is open.
           _eventAggregator.GetEvent<PopupShareExecuteEvent>().Publish(isShow);
        }

        public void ExportToPlugin()
        {
            // Relies on Init having fetched the mediator container, which the constructor ensures.
            _mediatorContainer.FilesCommands.ExportToPlugin.Execute();
        }

        #endregion

        #region Private methods

        private void Init()
        {
            // These are weak Prism subscriptions on the UI thread; they last only while something
            // else holds this model.
            _eventAggregator.GetEvent<PopupEnableChangedEvent>().Subscribe(OnPopupEnableChangedEvent, ThreadOption.UIThread, false);
            _eventAggregator.GetEvent<ExportFinished>().Subscribe(OnExportFinished, ThreadOption.UIThread, false);
            _mediatorContainer = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _mediatorContainer.HistoryCommands.Undo.ActionExecute = UndoHistory;
            _mediatorContainer.HistoryCommands.Redo.ActionExecute = RedoHistory;
            // Plain += subscriptions let the license checker keep this model reachable for as long
            // as the checker lives.
            _licenseChecker.UserChanged += OnUserNameChanged;
            _licenseChecker.IsLiteVersionChanged += OnIsLiteVersionChanged;
        }

        private void OnExportFinished(ExportResultEnum exportResult)
        {
            // The hint executor is optional and the export result is ignored, so listeners hear of
            // every export's end, whatever its result.
            _hintExecutor?.ExportFinished(); 
            RaiseExportFinished();
        }

        private void OnUserNameChanged(string userName)
        {
           // The new user name is dropped, so listeners must read it elsewhere.
           UserChanged?.Invoke();
        }

        private void OnIsLiteVersionChanged(bool isLiteVersion)
        {
            IsLiteVersionChanged?.Invoke(isLiteVersion);
        }

        private void OnPopupEnableChangedEvent(IEffectPopupControl control)
        {
            // A null control marks the popup as closed; any non-null control is ignored here.
            if (control == null)
            {
                PopupShareClosed?.Invoke();
            }
        }

        private void RaiseExportFinished()
        {
            ExportFinished?.Invoke();
        }
        #endregion
    }
}
