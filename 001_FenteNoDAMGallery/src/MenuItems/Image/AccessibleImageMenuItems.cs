/*
 * Builds the full context menu for an image whose file path can be reached. The menu is flag,
 * rating, rotate, flip, adjustments and export, separated into groups. Some parts depend on
 * whether the Lightroom plugin is active: the export entry, and whether the remove-from-project
 * and show-in-Explorer items are added. The cached submenus and command objects come from the
 * shared base class. The export entry and its selected-photos header are built again on each call,
 * so their contents match the selection at that moment.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Gallery.Interfaces;
using System.Collections.ObjectModel;

namespace FenteNo.DAM.Gallery.MenuItems.Image;

public class AccessibleImageMenuItems : ImageMenuItemsBase, IAccessibleImageMenuItems
{
    private readonly DAMStorage _storage;
    private readonly IPluginManager _pluginManager;

    public AccessibleImageMenuItems(IEventMediatorContainer events, 
                                    IDispatcher dispatcher,
                                    DAMStorage storage, 
                                    IPluginManager pluginManager) : base(events, dispatcher)
    {
        _storage = storage;
        _pluginManager = pluginManager;
    }

    /// <inheritdoc />
    public override List<ICommonMenuItem> InitMenuItems()
    {
        return BuildMenu();
    }

    private ICommonMenuItem GetExportMenuItem()
    {
        // Outside the Lightroom plugin, export is a single item bound to the plain export command,
        // with the Shift+Ctrl+E gesture shown.
        if (!_pluginManager.IsLightroomPlugin)
        {
            return new SelectableMenuItem("Export...".Translate(),
                                   CommandsProvider.ExportImageCommand,
                                   "Shift+Ctrl+E");
        }

        // Inside the Lightroom plugin, export becomes a submenu in two groups. The first group
        // starts with a header showing the current selection count, then "New Export" with All,
        // Selected and Edited commands. The second group, "Export with Previous", has the same
        // three choices bound to the with-previous commands.
        SelectableMenuItem exportMenuHeader = new("Export".Translate());

        ObservableCollection<ICommonMenuItem> menuCollection =
            new()
                {
                    GetSelectedPhotosHeaderItem(),
                    new MenuSeparator(),
                    new HeaderMenuItem("New Export".Translate()),

                };

        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export All...".Translate(),
            Command = CommandsProvider.LrExportAllCommand
        });

        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export Selected...".Translate(),
            Command = CommandsProvider.LrExportSelectedCommand
        });

        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export Edited...".Translate(),
            Command = CommandsProvider.LrExportEditedCommand
        });

        menuCollection.Add(new MenuSeparator());
        menuCollection.Add(new HeaderMenuItem("Export with Previous".Translate()));

        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export All".Translate(),
            Command = CommandsProvider.LrExportAllWithPreviousCommand
        });

        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export Selected".Translate(),
            Command = CommandsProvider.LrExportSelectedWithPreviousCommand
        });


        menuCollection.Add(new SelectableMenuItem
        {
            Name = "Export Edited".Translate(),
            Command = CommandsProvider.LrExportEditedWithPreviousCommand
        });

        exportMenuHeader.Children = menuCollection;

        return exportMenuHeader;
    }

    /// <summary>
    /// A new list is assembled on every call. The flag, rating, rotate and flip entries are cached
    /// instances from the base class, so the same objects appear in each menu. The adjustment and
    /// export entries are created fresh each time.
    /// </summary>
    private List<ICommonMenuItem> BuildMenu()
    {
        List<ICommonMenuItem> menu =
        [
            GetSetFlagMenuItem(),
            GetSetRatingMenuItem(),
            MenuItemsSeparator,
            GetRotateMenuItem(),
            GetFlipMenuItem(),
            MenuItemsSeparator,
            GetAdjustmentMenuItem(),
            MenuItemsSeparator,
            GetExportMenuItem()
        ];

        // The trailing remove and show-in-Explorer groups are appended only outside the Lightroom
        // plugin, so the Lightroom menu ends at the export submenu.
        if (!_pluginManager.IsLightroomPlugin)
        {
            menu.Add(MenuItemsSeparator);
            menu.Add(GetRemoveFromProjectMenuItem());
            menu.Add(MenuItemsSeparator);
            menu.Add(GetShowInExplorerMenuItem());
        }

        return menu;
    }

    private ICommonMenuItem GetSelectedPhotosHeaderItem()
    {
        // A null multiselection counts as zero. The count picks the text: 1 gives "1 Photo
        // Selected", while 0 or 2 use the plural form, for example "2 Photos Selected".
        int count = _storage.MultiselectedModels?.Count ?? 0;

        return new HeaderMenuItem(string.Format(count == 1 ? "{0} Photo Selected".Translate()
                                                           : "{0} Photos Selected".Translate(), count));
    }
}
