/*
 * Wraps the shared command mediator's file commands, so UI code can start exports and e-mail
 * sharing, or ask whether they are allowed, through plain method calls. Each export and share
 * method fetches ICommonCommandMediatorContainer from the CommandMediatorContainer.Instance
 * singleton at call time. It then calls Execute or CanExecute on one FilesCommands member. Nothing
 * is cached, so the methods act on whatever mediator is available when they run. The Execute
 * wrappers do not check CanExecute themselves; callers that need that check use the
 * Get...CanExecute methods.
 */
using Common.Infrastructure.Enums;
using Prism.Events;
using System;

namespace TalleLin.UI.Models
{
    public class ShareModesModel
    {
        /// <summary>
        /// This is a plain public delegate field rather than an event. Assigning to it replaces any
        /// earlier handler, and any code holding the model can invoke it or clear it.
        /// </summary>
        public Action<NavigationToViewEnum> CurrentShareModeIsChangedAction;
        /// <summary>
        /// Protected, so derived classes can use the aggregator passed to the constructor.
        /// </summary>
        protected readonly IEventAggregator _eventAggregator;

        public ShareModesModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Executes the general Export command; GetExportImageCanExecute checks the same command.
        /// </summary>
        public void ExportImage()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.Export.Execute();
        }

        /// <summary>
        /// Executes ExportWithPreviousParameters; GetExportWithPreviousCanExecute checks the same
        /// command.
        /// </summary>
        public void ExportWithPreviousParameters()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportWithPreviousParameters.Execute();
        }

        /// <summary>
        /// The four fixed-format exports that start here have no matching CanExecute wrapper in
        /// this class.
        /// </summary>
        public void ExportJPEG100Image()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportJPEG100.Execute();
        }

        public void ExportJPEG80Image()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportJPEG80.Execute();
        }

        public void ExportTIFF16Image()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportTIFF16.Execute();
        }

        public void ExportTIFF8Image()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportTIFF8.Execute();
        }

        public bool GetExportImageCanExecute()
        {
            return Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.Export.CanExecute();
        }

        /// <summary>
        /// Reports the state of the ExportEditedToPlugin command, the same command that the
        /// ExportEditedToPlugin method below executes.
        /// </summary>
        public bool GetExportEditedCanExecute()
        {
            return Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportEditedToPlugin.CanExecute();
        }

        public bool GetExportWithPreviousCanExecute()
        {
            return Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportWithPreviousParameters.CanExecute();
        }

        /// <summary>
        /// Reports the state of the LrExportEditedWithPrevious command, which the
        /// LrExportEditedWithPrevious method below executes.
        /// </summary>
        public bool GetExportEditedWithPreviousCanExecute()
        {
            return Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportEditedWithPrevious.CanExecute();
        }

        /// <summary>
        /// Paired with ShareMail, which executes the same Email command.
        /// </summary>
        public bool GetShareMailImageCanExecute()
        {
            return Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.Email.CanExecute();
        }
        public void ShareMail()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.Email.Execute();
        }

        /// <summary>
        /// The three plugin methods differ only in which command runs: the All, Selected or Edited
        /// variant of the plugin export.
        /// </summary>
        public void ExportAllToPlugin()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportAllToPlugin.Execute();
        }

        public void ExportSelectedToPlugin()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportSelectedToPlugin.Execute();
        }

        public void ExportEditedToPlugin()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.ExportEditedToPlugin.Execute();
        }

        /// <summary>
        /// The Lr methods that start here follow the same pattern in two groups, plain and
        /// WithPrevious. Each group has All, Selected and Edited members, and each method calls the
        /// FilesCommands member with its own name.
        /// </summary>
        public void LrExportAll()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportAll.Execute();
        }

        public void LrExportSelected()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportSelected.Execute();
        }

        public void LrExportEdited()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportEdited.Execute();
        }

        public void LrExportAllWithPrevious()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportAllWithPrevious.Execute();
        }

        public void LrExportSelectedWithPrevious()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportSelectedWithPrevious.Execute();
        }

        public void LrExportEditedWithPrevious()
        {
            Common.Infrastructure.Mediators.CommandMediatorContainer.Instance.GetMediator<Common.Infrastructure.Mediators.ICommonCommandMediatorContainer>().FilesCommands.LrExportEditedWithPrevious.Execute();
        }
    }
}
