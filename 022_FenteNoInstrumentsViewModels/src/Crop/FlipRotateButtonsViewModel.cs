/*
 * Drives the horizontal flip, vertical flip and rotate buttons of the crop tool by delegating to
 * the shared image commands held by the command mediator. Each button is enabled only while the
 * crop control reports it is loaded and the matching shared command can run. Each click also tells
 * the hint executor that the Crop instrument changed.
 */
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Prism.Commands;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.Filters;
using FenteNo.Filters.ViewModels.Base;
using Common.Crop.Models;

namespace FenteNo.Instruments.ViewModels.Crop
{
    [FilterItemDisplay(Margin = FilterItemMargin.Normal)]
    public class FlipRotateButtonsViewModel : BaseFilterItem
    {
        private readonly ImageCommandManager _commonImageCommands;
        private readonly IHintExecutor _hintExecutor;
        private DelegateCommand _flipHorizontalCommand;
        private DelegateCommand _flipVerticalCommand;
        private DelegateCommand _rotateCommand;
        /// <summary>
        /// Set from CropImageModel's CropControlLoaded event and false until that event first
        /// arrives, so all three buttons start disabled.
        /// </summary>
        private bool _isCropControlLoaded;

        public DelegateCommand FlipHorizontalCommand =>
            _flipHorizontalCommand ?? (_flipHorizontalCommand = new DelegateCommand(FlipHorizontalCommandExecute, FlipHorizontalCommandCanExecute));

        public DelegateCommand FlipVerticalCommand =>
            _flipVerticalCommand ?? (_flipVerticalCommand = new DelegateCommand(FlipVerticalCommandExecute, FlipVerticalCommandCanExecute));

        public DelegateCommand RotateCommand =>
            _rotateCommand ?? (_rotateCommand = new DelegateCommand(RotateCommandExecute, RotateCommandCanExecute));

        public FlipRotateButtonsViewModel(IHintExecutor hintExecutor, CropImageModel cropImageModel)
        {
            // The mediator is looked up once; its ImageCommands instance is then reused for every
            // enable check and every execution.
            var mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
            _commonImageCommands = mediator.ImageCommands;
            _hintExecutor = hintExecutor;

            cropImageModel.CropControlLoaded += CropImageModelOnCropControlLoaded;
        }

        /// <summary>
        /// Re-queries all three commands so that their enabled state follows the crop control's
        /// load state.
        /// </summary>
        private void CropImageModelOnCropControlLoaded(bool isLoaded)
        {
            _isCropControlLoaded = isLoaded;
            FlipHorizontalCommand.RaiseCanExecuteChanged();
            FlipVerticalCommand.RaiseCanExecuteChanged();
            RotateCommand.RaiseCanExecuteChanged();
        }

        public bool FlipHorizontalCommandCanExecute()
        {
            return _isCropControlLoaded && _commonImageCommands.FlipHorizontal.CanExecute();
        }

        private bool FlipVerticalCommandCanExecute()
        {
            return _isCropControlLoaded && _commonImageCommands.FlipVertical.CanExecute();
        }

        /// <summary>
        /// The rotate button maps to the shared RotateLeft command, so its enabled state follows
        /// that command as well.
        /// </summary>
        private bool RotateCommandCanExecute()
        {
            return _isCropControlLoaded && _commonImageCommands.RotateLeft.CanExecute();
        }

        public void FlipHorizontalCommandExecute()
        {
            _commonImageCommands.FlipHorizontal.Execute();
            RaiseInstrumentChanged();
        }

        public void FlipVerticalCommandExecute()
        {
            _commonImageCommands.FlipVertical.Execute();
            RaiseInstrumentChanged();
        }

        public void RotateCommandExecute()
        {
            _commonImageCommands.RotateLeft.Execute();
            RaiseInstrumentChanged();
        }

        /// <summary>
        /// Used by all three actions, so the hint executor hears about a Crop change after every
        /// flip or rotation.
        /// </summary>
        private void RaiseInstrumentChanged()
        {
            _hintExecutor.InstrumentChanged(Common.Infrastructure.Enums.FilterType.Crop);
        }
    }
}
