/*
 * Exposes the image menu's commands as Prism DelegateCommand properties. Most of them forward to
 * command managers fetched from CommandMediatorContainer: the attribute, node and gallery managers
 * come from the DAM mediator, and the file, image and panel-visibility managers come from the
 * common one. Most properties build their command on first read and cache it in the backing fields
 * at the end of the class; the Lr export, lost-edits and locate properties do not cache.
 * Parameterised commands read the clicked menu item's ItemData and pass it on only when it has the
 * expected type. On each ImageFirstlyChanged event, the reset and copy commands are told to
 * requery their availability.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Common.Infrastructure;
using System.Linq;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using FenteNo.DAM.Core;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using Unity;
using FenteNo.DAM.Infrastructure.Enums;
using Prism.Commands;

namespace FenteNo.DAM.Gallery.MenuItems.Image.Providers
{	
  public class ImageMenuCommandsProvider
  {
    #region fields
		private readonly FilesCommandManager _fileCommands;
		private readonly AttributesCommandManager _attributesCommands;
		private readonly NodeCommandManager _nodeCommands;
    private readonly GalleryCommandManager _galleryCommands;
    private readonly ImageCommandManager _imageCommands;
		private readonly PanelsVisibilityCommandManager _panelsVisibilityCommandManager;

    private readonly IDispatcher _dispatcher;
    #endregion
    #region public fields
    /// <summary>
    /// Toggles the histogram panel through the panel-visibility manager; the enabled state mirrors
    /// that manager's CanExecute.
    /// </summary>
    public DelegateCommand HistogramCommand => _histogramCommand ?? (_histogramCommand = new DelegateCommand(HistogramCommandExecute, HistogramCommandCanExecute));

    /// <summary>
    /// Повернуть налево
    /// </summary>
    public DelegateCommand RotateLeftCommand => _rotateLeftCommand ?? (_rotateLeftCommand = _imageCommands.RotateLeft.ToDelegateCommand());

    /// <summary>
    /// Повернуть направо
    /// </summary>
    public DelegateCommand RotateRightCommand => _rotateRightCommand ?? (_rotateRightCommand = _imageCommands.RotateRight.ToDelegateCommand());

    /// <summary>
    /// Отразить по горизонтали
    /// </summary>
    public DelegateCommand FlipHorizontalCommand => _flipHorizontalCommand ?? (_flipHorizontalCommand = _imageCommands.FlipHorizontal.ToDelegateCommand());

    /// <summary>
    /// Отразить по вертикали
    /// </summary>
    public DelegateCommand FlipVerticalCommand => _flipVerticalCommand ?? (_flipVerticalCommand = _imageCommands.FlipVertical.ToDelegateCommand());

    /// <summary>
    /// Скопировать корректировки
    /// </summary>
    public DelegateCommand CopyAdjustmentCommand => _copyAdjustment ?? (_copyAdjustment = new DelegateCommand(CopyAdjustmentExecute, CopyAdjustmentCanExecute));

    /// <summary>
    /// Синхронизировать корректировки
    /// </summary>
    public DelegateCommand SyncAdjustmentCommand => _syncAdjustment ?? (_syncAdjustment = new DelegateCommand(SyncAdjustmentExecute, SyncAdjustmentCanExecute));

    /// <para>Команда сброса корректировок</para>	
    public DelegateCommand ResetAdjustmentCommand => _resetAdjustment ?? (_resetAdjustment = new DelegateCommand(ResetAdjustmentExecute, ResetAdjustmentCanExecute));

    /// <para>Команда вставки корректировки</para>	
    public DelegateCommand PasteAdjustmentCommand => _pasteAdjustment ?? (_pasteAdjustment = new DelegateCommand(PasteAdjustmentExecute, PasteAdjustmentCanExecute));

    /// <summary>
    /// Удалить из архива
    /// </summary>
    public DelegateCommand DeleteFromTrashCommand
    {
      // Built without a CanExecute delegate, so Prism treats it as always executable;
      // DeleteFromTrash's own CanExecute is not consulted.
      get => _deleteFromTrashCommand ?? (_deleteFromTrashCommand = new DelegateCommand(DeleteFromTrashExecute));
    }

    /// <summary>
    /// Восстановить из архива
    /// </summary>
    public DelegateCommand RecoverFromTrashCommand
    {
      // Like DeleteFromTrashCommand, this has no CanExecute delegate, so its availability is not
      // tied to RecoverFromTrash.CanExecute.
      get => _recoverFromTrashCommand ?? (_recoverFromTrashCommand = new DelegateCommand(RecoverFromTrashExecute));
    }


    /// <summary>
    /// Папка изображения
    /// </summary>
    public DelegateCommand ShowInExplorerCommand => _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInExplorerExecute,
                                                                                                                        ShowInExplorerCanExecute));

    /// <summary>
    /// Перейти в папку
    /// </summary>
    public DelegateCommand GoToFolderCommand
    {
      // Wraps the node manager's GoToFolder once, and later reads return the cached wrapper.
      get => _goToFolderCommand ?? (_goToFolderCommand = _nodeCommands.GoToFolder.ToDelegateCommand());
    }

    /// <summary>
    /// Перейти к дню
    /// </summary>
    public DelegateCommand GoToDayNodeCommand
    {
      get => _goToDayNodeCommand ?? (_goToDayNodeCommand = _nodeCommands.GoToDayNode.ToDelegateCommand());
    }


    /// <summary>
    /// Команда перемещения в корзину
    /// </summary>
    public DelegateCommand MoveToTrashCommand
    {
      get => _moveToTrashCommand ?? (_moveToTrashCommand = new DelegateCommand(MoveToTrashExecute, MoveToTrashCanExecute));
    }



    /// <summary>
    /// Команда установки цвета
    /// </summary>
    public DelegateCommand<ICommonMenuItem> SelectColorCommand
    {
      // This command and SelectColorContextMenuCommand run identical code that forwards to
      // SetColor; the two differ only in which property a view binds to.
      get => _selectColorCommand ?? (_selectColorCommand = new DelegateCommand<ICommonMenuItem>(SelectColorExecute));
    }

    /// <summary>
    /// Команда установки цвета
    /// </summary>
    public DelegateCommand<ICommonMenuItem> SelectColorContextMenuCommand
    {
      get => _selectColorContextMenuCommand ?? (_selectColorContextMenuCommand = new DelegateCommand<ICommonMenuItem>(SelectColorContextMenuExecute));
    }

    /// <summary>
    /// Команда установки рейтинга из контекстного меню
    /// </summary>
    public DelegateCommand<ICommonMenuItem> SetRatingContextMenuCommand
    {
      get => _setRatingContextMenuCommand ?? (_setRatingContextMenuCommand = new DelegateCommand<ICommonMenuItem>(SetRatingContextMenuExecute));
    }

    /// <summary>
    /// Команда установки флага из контекстного меню
    /// </summary>
    public DelegateCommand<ICommonMenuItem> SetFlagContextMenuClickCommand
    {
      // The only parameterised command here with a CanExecute; it ignores the menu item and asks
      // SetFlag directly.
      get => _setFlagContextMenuClickCommand ?? (_setFlagContextMenuClickCommand = new DelegateCommand<ICommonMenuItem>(SetFlagContextMenuExecute, SetFlagContextMenuCanExecute));
    }

    /// <summary>
    /// Команда удаления из альбома
    /// </summary>
    public DelegateCommandBase DeleteFromAlbumCommand
    {
      // Exposed as DelegateCommandBase, though the stored instance is a
      // DelegateCommand<ICommonMenuItem> with no CanExecute.
      get => _deleteFromAlbumCommand ?? (_deleteFromAlbumCommand = new DelegateCommand<ICommonMenuItem>(DeleteFromAlbumExecute));
    }

    public DelegateCommandBase RemoveFromOpenedImagesCommand
    {
      get => _removeFromOpenedImagesCommand ?? (_removeFromOpenedImagesCommand = new DelegateCommand<ICommonMenuItem>(RemoveFromOpenedImagesCommandExecute));
    }

    public DelegateCommand ExportImageCommand
    {
      // Both execution and availability go to the file manager's Export command, which is looked
      // up again on each call.
      get => _exportImageCommand ?? (_exportImageCommand = new DelegateCommand(ExportImageCommandExecute, GetExportImageCommandCanExecute));
    }

    public DelegateCommand LrExportAllCommand
    {
      // Calls ToDelegateCommand on every read instead of caching the result in a field; the same
      // holds for the other Lr export, lost-edits and locate properties below.
      get => _fileCommands.LrExportAll.ToDelegateCommand();
    }

    public DelegateCommand LrExportSelectedCommand
    {
      get => _fileCommands.LrExportSelected.ToDelegateCommand();
    }

    public DelegateCommand LrExportEditedCommand
    {
      get => _fileCommands.LrExportEdited.ToDelegateCommand();
    }

    public DelegateCommand LrExportAllWithPreviousCommand
    {
      get => _fileCommands.LrExportAllWithPrevious.ToDelegateCommand();
    }

    public DelegateCommand LrExportSelectedWithPreviousCommand
    {
      get => _fileCommands.LrExportSelectedWithPrevious.ToDelegateCommand();
    }

    public DelegateCommand LrExportEditedWithPreviousCommand
    {
      get => _fileCommands.LrExportEditedWithPrevious.ToDelegateCommand();
    }

    public DelegateCommand DeleteFromLostEditsCommand
    {
      get => _attributesCommands.DeleteFromLostEdits.ToDelegateCommand();
    }

    public DelegateCommand LocateImageWithFolderCommand
    {
      get => _attributesCommands.LocateImageWithNewFolder.ToDelegateCommand();
    }
    #endregion
    /// <summary>
    /// The command managers are resolved once here from the CommandMediatorContainer singleton and
    /// reused by all commands. eventMediatorContainer is used only to subscribe to
    /// ImageFirstlyChanged and is not stored.
    /// </summary>
    public ImageMenuCommandsProvider(IEventMediatorContainer eventMediatorContainer, IDispatcher dispatcher)
    {
      var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
	 		_fileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;
      _attributesCommands = mediator.AttributesCommands;
      _nodeCommands = mediator.NodeCommands;
      _galleryCommands = mediator.GalleryCommands;
      var commonCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
      _imageCommands = commonCommands.ImageCommands;
      _panelsVisibilityCommandManager = commonCommands.PanelsVisibilityCommands;
      _dispatcher = dispatcher;

      eventMediatorContainer.GetEvents<ImageModelEventsGroup>().ImageFirstlyChanged.Subscribe(OnImageFirstlyChanged);
    }

    #region methods
    /// <summary>
    /// Queues the requery through _dispatcher.BeginInvoke instead of running it inline in the event
    /// handler. Only reset and copy are refreshed; paste and sync are left untouched.
    /// </summary>
    private void OnImageFirstlyChanged(IDAMImageModel model)
    {
      _dispatcher.BeginInvoke(() =>
      {
        ResetAdjustmentCommand.RaiseCanExecuteChanged();
        CopyAdjustmentCommand.RaiseCanExecuteChanged();
      });
    }

    /// <summary>
    /// Resolves FilesCommands from the container at call time instead of using the _fileCommands
    /// field set in the constructor.
    /// </summary>
    private void ExportImageCommandExecute()
    {
      var fileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;

      fileCommands.Export.Execute();
    }

    private bool GetExportImageCommandCanExecute()
    {
      var fileCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().FilesCommands;

      return fileCommands.Export.CanExecute();
    }

    /// <summary>
    /// When ItemData is not an ImageColorType, including when it is null, the click does nothing.
    /// </summary>
    private void SelectColorExecute(ICommonMenuItem menuItem)
    {
      if ( menuItem.ItemData is ImageColorType colorType )
        _attributesCommands.SetColor.Execute(colorType);
    }

    /// <summary>
    /// The rating is forwarded only when ItemData holds a boxed int; any other type is skipped
    /// without error.
    /// </summary>
    private void SetRatingContextMenuExecute(ICommonMenuItem menuItem)
    {
      if ( menuItem.ItemData is int rating )
        _attributesCommands.SetRating.Execute(rating);
    }

    private void SelectColorContextMenuExecute(ICommonMenuItem menuItem)
    {
      if ( menuItem.ItemData is ImageColorType colorType )
        _attributesCommands.SetColor.Execute(colorType);
    }

    /// <summary>
    /// The guard returns early unless ItemData is an ImageFlagType, so SetFlag never receives any
    /// other value.
    /// </summary>
    private void SetFlagContextMenuExecute(ICommonMenuItem menuItem)
    {
      if ( !(menuItem.ItemData is ImageFlagType flagType) )
        return;

      _attributesCommands.SetFlag.Execute(flagType);
    }

    /// <summary>
    /// The menu item argument is ignored; availability depends only on SetFlag.CanExecute().
    /// </summary>
    private bool SetFlagContextMenuCanExecute(ICommonMenuItem arg)
    {
      return _attributesCommands.SetFlag.CanExecute();
    }

    private void MoveToTrashExecute()
    {
      _attributesCommands.MoveToTrash.Execute();
    }

    private bool MoveToTrashCanExecute()
    {
      return _attributesCommands.MoveToTrash.CanExecute();
    }

    private void HistogramCommandExecute()
    {
      _panelsVisibilityCommandManager.HistogramPanelVisibilityChange.Execute();
    }

    private bool HistogramCommandCanExecute()
    {
      return _panelsVisibilityCommandManager.HistogramPanelVisibilityChange.CanExecute();
    }

    private bool PasteAdjustmentCanExecute()
    {
      return _galleryCommands.PasteAdjustment.CanExecute();
    }
		private void CopyAdjustmentExecute()
    {
      _galleryCommands.CopyAdjustment.Execute();
    }

    private bool CopyAdjustmentCanExecute()
    {
      return _galleryCommands.CopyAdjustment.CanExecute();
    }

    /// <summary>
    /// After pasting, the reset command is requeried, because the paste may change whether there
    /// are adjustments to reset.
    /// </summary>
    private void PasteAdjustmentExecute()
    {
      _galleryCommands.PasteAdjustment.Execute();
      ResetAdjustmentCommand.RaiseCanExecuteChanged();
    }
    private void SyncAdjustmentExecute()
    {
      _galleryCommands.SyncAdjustment.Execute();
    }

    private bool SyncAdjustmentCanExecute()
    {
      return _galleryCommands.SyncAdjustment.CanExecute();
    }

    /// <summary>
    /// Requeries right after resetting, so controls bound to ResetAdjustmentCommand update their
    /// enabled state without waiting for another event.
    /// </summary>
    private void ResetAdjustmentExecute()
    {
      _galleryCommands.ResetAdjustment.Execute();
      ResetAdjustmentCommand.RaiseCanExecuteChanged();
    }

    private bool ResetAdjustmentCanExecute()
    {
      return _galleryCommands.ResetAdjustment.CanExecute();
    }

    /// <summary>
    /// Папка изображения
    /// </summary>
    protected void ShowInExplorerExecute()
    {
      _attributesCommands.ShowInExplorer.Execute();
    }

    private bool ShowInExplorerCanExecute()
    {
      return _attributesCommands.ShowInExplorer.CanExecute();
    }

      private void DeleteFromTrashExecute()
    {
      _attributesCommands.DeleteFromTrash.Execute();
    }

    private void RecoverFromTrashExecute()
    {
      _attributesCommands.RecoverFromTrash.Execute();
    }

    /// <summary>
    /// ToList takes a snapshot of MultiselectedModels from the DAMStorage resolved through
    /// IOContainer, so RemoveFromCollection receives a fixed list rather than a live sequence.
    /// </summary>
    private void DeleteFromAlbumExecute(ICommonMenuItem obj)
    {
      // The menu item argument is not used; the command receives the selected images.
      _nodeCommands.RemoveFromCollection.Execute(IOContainer.Instance.Resolve<DAMStorage>().MultiselectedModels.ToList());
    }

    /// <summary>
    /// The menu item is ignored, and RemoveImage is executed with no argument.
    /// </summary>
    private void RemoveFromOpenedImagesCommandExecute(ICommonMenuItem obj)
    {
      _nodeCommands.RemoveImage.Execute();
    }

    #endregion

    #region private fields
    /// <summary>
    /// Backing fields for the cached commands; each stays null until its property is first read.
    /// </summary>
    private DelegateCommand _deleteFromTrashCommand;
    private DelegateCommand _recoverFromTrashCommand;
	  private DelegateCommand<ICommonMenuItem> _setRatingContextMenuCommand;
	  private DelegateCommand<ICommonMenuItem> _setFlagContextMenuClickCommand;
	  private DelegateCommand<ICommonMenuItem> _selectColorCommand;
	  private DelegateCommand<ICommonMenuItem> _selectColorContextMenuCommand;
	  private DelegateCommand _moveToTrashCommand;
	  private DelegateCommand _goToFolderCommand;
	  private DelegateCommand _goToDayNodeCommand;
	  private DelegateCommand _showInFolderCommand;
	  private DelegateCommand _copyAdjustment;
	  private DelegateCommand _pasteAdjustment;
	  private DelegateCommand _syncAdjustment;
	  private DelegateCommand _resetAdjustment;
	  private DelegateCommandBase _deleteFromAlbumCommand;
	  private DelegateCommand<ICommonMenuItem> _removeFromOpenedImagesCommand;
    private DelegateCommand _exportImageCommand;

    private DelegateCommand _rotateLeftCommand;
    private DelegateCommand _rotateRightCommand;
    private DelegateCommand _flipHorizontalCommand;
    private DelegateCommand _flipVerticalCommand;
    private DelegateCommand _histogramCommand;

    #endregion
  }
}
