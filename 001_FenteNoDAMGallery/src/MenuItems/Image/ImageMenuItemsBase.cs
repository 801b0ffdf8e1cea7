/*
 * Shared base for image context menus. It keeps the current image model and lazily builds the
 * flag, rating, rotate and flip submenus once, then reuses them. SetCurrentImageModel stores the
 * model, and the first call builds the flag and rating submenus, whose item constructors read that
 * model. Later calls refresh the checked marks to the model's flag and rating, and make the
 * adjustment commands re-evaluate whether they can run. A FlagUpdated subscription, made in the
 * constructor, keeps the flag checks current between calls. Dispose releases that subscription.
 * Derived classes decide which entries appear through InitMenuItems.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Gallery.MenuItems.Image.Providers;
using FenteNo.DAM.Infrastructure.Enums;
using System.Collections.ObjectModel;

namespace FenteNo.DAM.Gallery.MenuItems.Image;

public abstract class ImageMenuItemsBase : MenuItemsCollection, IDisposable
{
    /// <summary>
    /// The disposed flag makes a second Dispose call return early, including a call from the
    /// finalizer after an explicit Dispose.
    /// </summary>
    private volatile bool _disposed;
    private IDAMImageModel? _damImageModel;

    /// <summary>
    /// These four submenus are cached after their first build. Their Children collections are
    /// reused across menus, and only the IsChecked values on them are updated later.
    /// </summary>
    private ICommonMenuItem? _setFlagMenuItem;
    private ICommonMenuItem? _setRatingMenuItem;
    private ICommonMenuItem? _rotateMenuItem;
    private ICommonMenuItem? _flipMenuItem;
    private readonly IEventSubscription _flagUpdatedSubscription;

    public abstract List<ICommonMenuItem> InitMenuItems();

    #region Properties

    /// <summary>
    /// Commands provider for image menu items.
    /// </summary>
    protected ImageMenuCommandsProvider CommandsProvider { get; }

    #endregion

    protected ImageMenuItemsBase(IEventMediatorContainer events, IDispatcher dispatcher)
    {
        // One command provider per instance. All entries built by this class bind to its commands.
        CommandsProvider = new ImageMenuCommandsProvider(events, dispatcher);

        ImageModelEventsGroup imageEvents = events.OrThrowIfNull(nameof(events)).GetEvents<ImageModelEventsGroup>();

        // The subscription is held so Dispose can release it. Until then, every FlagUpdated event
        // reaches OnFlagUpdated.
        _flagUpdatedSubscription = imageEvents.FlagUpdated.Subscribe(OnFlagUpdated);
    }

    #region ContextMenuItems

    public List<ICommonMenuItem> GetMenuItems() => InitMenuItems();

    /// <summary>
    /// This must be called before the flag or rating submenus are first built. Their item
    /// constructors dereference the model with a null-forgiving operator, so the first build fails
    /// if no model has been set.
    /// </summary>
    public void SetCurrentImageModel(IDAMImageModel imageModel)
    {
        _damImageModel = imageModel;
        UpdateMenuItems();
    }
    #endregion

    #region Common menu items

    /// <summary>
    /// Unlike the cached submenus, the adjustments submenu is built fresh on each call. Its items
    /// are bound to the four adjustment commands that UpdateMenuItems refreshes.
    /// </summary>
    protected ICommonMenuItem GetAdjustmentMenuItem()
    {
        SelectableMenuItem result = new("Adjustments".Translate());

        ObservableCollection<ICommonMenuItem> items =
            new()
                {
                    new SelectableMenuItem("Sync Adjustments".Translate(),
                    CommandsProvider.SyncAdjustmentCommand,
                    "Ctrl+Shift+S"),
                    MenuItemsSeparator,
                    new SelectableMenuItem("Copy Adjustments".Translate(),
                    CommandsProvider.CopyAdjustmentCommand,
                    "Ctrl+C"),
                   new SelectableMenuItem("Paste Adjustments".Translate(),
                    CommandsProvider.PasteAdjustmentCommand,
                    "Ctrl+V"),
                    MenuItemsSeparator,
                    new SelectableMenuItem("Revert to Original".Translate(),
                    CommandsProvider.ResetAdjustmentCommand,
                    "Ctrl+Shift+R"),
                };

        result.Children = items;

        return result;
    }

    /// <summary>
    /// Gets the set flag menu item.
    /// </summary>
    /// <returns>The set flag menu item with its flag options.</returns>
    protected ICommonMenuItem GetSetFlagMenuItem()
    {
        // After the first call, the cached instance is returned as is. Its checked state is kept
        // current by UpdateMenuItems and OnFlagUpdated, not by rebuilding it.
        if (_setFlagMenuItem is not null)
            return _setFlagMenuItem;

        _setFlagMenuItem = new SelectableMenuItem("Set Flag".Translate());

        ObservableCollection<ICommonMenuItem> items =
            new()
            {
                CreateSetFlagMenuItem(ImageFlagType.Flagged, "P"),
                CreateSetFlagMenuItem(ImageFlagType.Rejected, "X"),
                CreateSetFlagMenuItem(ImageFlagType.Unmarked, "U")
            };

        _setFlagMenuItem.Children = items;

        return _setFlagMenuItem;
    }

    /// <summary>
    /// Gets the set rating menu item.
    /// </summary>
    /// <returns>The set rating menu item with its rating options.</returns>
    protected ICommonMenuItem GetSetRatingMenuItem()
    {
        if (_setRatingMenuItem is null)
        {
            _setRatingMenuItem = new SelectableMenuItem("Set Rating".Translate());

            // Rating 0 comes first, followed by a separator and then ratings 1 to 5. Each item's
            // data is its rating value, which SetMenuItemsIsChecked compares against.
            var items = new ObservableCollection<ICommonMenuItem>
            {
                CreateSetRatingMenuItem(0),
                MenuItemsSeparator,
                CreateSetRatingMenuItem(1),
                CreateSetRatingMenuItem(2),
                CreateSetRatingMenuItem(3),
                CreateSetRatingMenuItem(4),
                CreateSetRatingMenuItem(5)
            };

            _setRatingMenuItem.Children = items;
        }

        return _setRatingMenuItem;
    }

    protected ICommonMenuItem GetRotateMenuItem()
    {
        if (_rotateMenuItem is not null)
            return _rotateMenuItem;

        _rotateMenuItem = new SelectableMenuItem("Rotate".Translate());

        ObservableCollection<ICommonMenuItem> items =
            new()
            {
                new SelectableMenuItem("Rotate Left".Translate(),
                                       CommandsProvider.RotateLeftCommand,
                                       "Ctrl+[".Translate()),
                new SelectableMenuItem("Rotate Right".Translate(),
                                       CommandsProvider.RotateRightCommand,
                                       "Ctrl+]".Translate())
            };

        _rotateMenuItem.Children = items;

        return _rotateMenuItem;
    }

    protected ICommonMenuItem GetFlipMenuItem()
    {
        if (_flipMenuItem is not null)
            return _flipMenuItem;

        _flipMenuItem = new SelectableMenuItem("Flip".Translate());

        ObservableCollection<ICommonMenuItem> items =
            new()
            {
                new SelectableMenuItem("Flip Horizontal".Translate(),
                                       CommandsProvider.FlipHorizontalCommand),
                new SelectableMenuItem("Flip Vertical".Translate(),
                                       CommandsProvider.FlipVerticalCommand)
            };

        _flipMenuItem.Children = items;

        return _flipMenuItem;

    }

    protected ICommonMenuItem GetRemoveFromProjectMenuItem()
    {
        return new SelectableMenuItem("Remove from Project".Translate(),
            CommandsProvider.RemoveFromOpenedImagesCommand);
    }

    protected ICommonMenuItem GetShowInExplorerMenuItem()
    {
        return new SelectableMenuItem("Show in Explorer".Translate(),
                                 CommandsProvider.ShowInExplorerCommand);
    }
    #endregion

    /// <summary>
    /// When the model is non-null, the flag and rating submenus are obtained, which builds them on
    /// first use. Their check marks are then set to match the model. The four adjustment commands
    /// raise CanExecuteChanged so bound menu items re-query whether they are enabled for this
    /// image.
    /// </summary>
    private void UpdateMenuItems()
    {
        if (_damImageModel is not null)
        {
            SetMenuItemsIsChecked(GetSetFlagMenuItem()?.Children, _damImageModel.ImageFlag);
            SetMenuItemsIsChecked(GetSetRatingMenuItem()?.Children, _damImageModel.Rating);

            CommandsProvider.ResetAdjustmentCommand.RaiseCanExecuteChanged();
            CommandsProvider.PasteAdjustmentCommand.RaiseCanExecuteChanged();
            CommandsProvider.SyncAdjustmentCommand.RaiseCanExecuteChanged();
            CommandsProvider.CopyAdjustmentCommand.RaiseCanExecuteChanged();
        }
    }

    #region Subscriptions

    /// <summary>
    /// Only the flag submenu reacts to this event, and only once it has been built. Before the
    /// first build, the null-conditional leaves nothing to update. The stored model is not changed
    /// here.
    /// </summary>
    private void OnFlagUpdated(ImageFlagType imageFlag)
    {
        SetMenuItemsIsChecked(_setFlagMenuItem?.Children, imageFlag);
    }
    #endregion

    #region Utility methods
    private ICommonMenuItem CreateSetFlagMenuItem(ImageFlagType imageFlagType, string inputGestureText)
    {
        string? description = imageFlagType.GetDescription().Translate();

        SelectableMenuItem result = new(imageFlagType,
                                        description!,
                                        CommandsProvider.SetFlagContextMenuClickCommand) { InputGestureText = inputGestureText };

        // The initial check mark follows the current model's flag. This line requires a model to
        // have been set first.
        result.IsChecked = imageFlagType == _damImageModel!.ImageFlag;

        return result;
    }

    private ICommonMenuItem CreateSetRatingMenuItem(int rating)
    {
        // Rating 0 is labelled with the translated "None". A positive rating becomes that many
        // stars; for example, 3 gives "★★★" with gesture text "3".
        string stars = rating > 0 ? string.Empty : "None".Translate();

        for (int i = 0; i < rating; i++)
        {
            stars += "★";
        }

        SelectableMenuItem result = new(rating, stars, CommandsProvider.SetRatingContextMenuCommand)
        { InputGestureText = rating.ToString() };

        result.IsChecked = rating == _damImageModel!.Rating;

        return result;
    }

    private static void SetMenuItemsIsChecked<T>(ICollection<ICommonMenuItem>? items, T itemData)
    {
        if (items is not null)
        {
            foreach (var menuItem in items)
            {
                // Each item's data is compared with the value using Equals, so exactly the
                // matching entry is checked and all others are cleared. Items with null data end
                // up unchecked. For example, with rating 4 only the item whose data is 4 stays
                // checked. A null collection leaves nothing changed.
                bool isChecked = menuItem.ItemData?.Equals(itemData) == true;

                menuItem.IsChecked = isChecked;
            }
        }
    }
    #endregion

    #region IDisposable model

    /// <summary>
    /// The finalizer calls the same Dispose, so the subscription is released even when Dispose was
    /// never called explicitly.
    /// </summary>
    ~ImageMenuItemsBase()
    {
        Dispose();
    }

    /// <summary>
    /// Disposes the resources used by the class.
    /// </summary>
    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        _flagUpdatedSubscription?.Dispose();

        _disposed = true;

        GC.SuppressFinalize(this);
    }
    #endregion
}
