/*
 * Builds the Edit menu's Undo and Redo commands and a flat list of plugin menu elements for
 * binding. The Plugins list is assembled lazily on first read. It holds the primary plugin items,
 * then the recently used plugins, then an "Other" parent item whose submenu has an open-plugin
 * entry and the secondary plugins. Separators are added only next to non-empty groups. The primary
 * group and the Other item are built once and cached in fields, while the recent group is queried
 * again on every rebuild, and a RefreshExtraPluginsEvent replaces the whole collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.Events;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Localizer.Helpers;
using Prism.Commands;
using Prism.Events;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.TopMenu.Controls;
using FenteNo.DAM.Core.Models.Projects;

namespace FenteNo.DAM.TopMenu.ViewModels
{
    public class EditMenuViewModel : MenuViewModelBase
    {
        #region private fields

        private DAMHistoryCommandManager _damHistoryCommands;
        private ObservableCollection<FrameworkElement> _plugins;

        private List<FrameworkElement> _primaryPluginsMenuItems;
        private List<FrameworkElement> _secondaryPluginsMenuItems;
        private ParentMenuItem _otherPluginsMenuItem;
        #endregion private fields

        /// <summary>
        /// Unity fills this by property injection after the constructor has run. Init never reads
        /// it; it is first used when the plugin list is built lazily.
        /// </summary>
        [Unity.Dependency]
        public IPluginManager PluginManager { get; init; }

        #region public properties

        /// <summary>
        /// Отменить.
        /// </summary>
        public DelegateCommand UndoCommand => _damHistoryCommands.Undo.ToDelegateCommand();

        /// <summary>
        /// Повторить.
        /// </summary>
        public DelegateCommand RedoCommand => _damHistoryCommands.Redo.ToDelegateCommand();

        /// <summary>
        /// Команда открывает файл редактора.
        /// </summary>
        public DelegateCommand SelectPsPluginCommand => _damMediatorContainer.PluginsCommands.SelectPsPluginCommand.ToDelegateCommand();

        /// <summary>
        /// Команда запускает открытый Photoshop файл в редакторе.
        /// </summary>
        public DelegateCommand<string> UsePsPluginCommand => _damMediatorContainer.PluginsCommands.UsePsPluginCommand.ToDelegateCommand();

        public ObservableCollection<FrameworkElement> Plugins 
        { 
            // The first read builds the list, and later reads return the same collection. A
            // refresh event assigns a new collection through SetProperty.
            get => _plugins ?? (_plugins = GetPlugins()); 
            private set => SetProperty(ref _plugins, value); 
        }

        #endregion public properties

        public EditMenuViewModel(ProjectsStorage projectsStorage) : base (projectsStorage)
        {
            Init();
        }

        #region private methods

        private void Init()
        {
            // This field must be set before UndoCommand or RedoCommand is read, because both
            // properties dereference it.
            _damHistoryCommands = _damMediatorContainer.DamHistoryCommands;
            // The final false makes Prism hold this handler weakly, so the subscription does not
            // keep the view model alive. Rebuilds run on the UI thread because they create WPF
            // elements.
            EventAggregator.GetEvent<RefreshExtraPluginsEvent>().Subscribe(InitPlugins, ThreadOption.UIThread, false);
        }

        private void InitPlugins()
        {
            Plugins = GetPlugins();
        }

        /// <summary>
        /// The group order here is the visible menu order. For example, two primary plugins, one
        /// recent plugin and the Other item give item, item, separator, item, separator, Other: six
        /// elements.
        /// </summary>
        private ObservableCollection<FrameworkElement> GetPlugins()
        {
            var items = new ObservableCollection<FrameworkElement>();

            var primaryItems = GetPrimaryPlugins();
            items.AddRange(primaryItems);

            var recentItems = GetRecentPlugins();
            items.AddRange(recentItems);

            var otherPluginsItem = GetOtherPlugins();
            items.Add(otherPluginsItem);

            return items;
        }

        private List<FrameworkElement> GetPrimaryPlugins()
        {
            // The result is cached after the first call, so a refresh event does not ask the
            // plugin manager for primary plugins again.
            if (_primaryPluginsMenuItems != null)
            { 
                return _primaryPluginsMenuItems;
            }

            _primaryPluginsMenuItems = new List<FrameworkElement>();
            var primaryPlugins = PluginManager.GetExtraPsPluginsPrimary();
            foreach (var pluginTitle in primaryPlugins)
            {
                var menuItem = GetPsPluginMenuItem(pluginTitle);
                _primaryPluginsMenuItems.Add(menuItem);
            }

            // The trailing separator is added only when the group has items, so an empty group
            // leaves no stray divider.
            if (primaryPlugins.Count > 0)
            {
                var separator = new Separator();
                _primaryPluginsMenuItems.Add(separator);
            }

            return _primaryPluginsMenuItems;
        }

        private List<FrameworkElement> GetRecentPlugins()
        {
            var items = new List<FrameworkElement>();
            // This group is not cached. Each rebuild asks the plugin manager again, which is how a
            // refresh picks up the current recent list.
            var recentPlugins = PluginManager.GetExtraPsPluginsRecent();
            foreach (var pluginTitle in recentPlugins)
            {
                var menuItem = GetPsPluginMenuItem(pluginTitle);
                items.Add(menuItem);
            }

            if (recentPlugins.HasItems())
            {
                var separator = new Separator();
                items.Add(separator);
            }

            return items;
        }

        private List<FrameworkElement> GetSecondaryPlugins()
        {
            if (_secondaryPluginsMenuItems != null)
            {
                return _secondaryPluginsMenuItems;
            }

            _secondaryPluginsMenuItems = new List<FrameworkElement>();
            var secondaryPlugins = PluginManager.GetExtraPsPluginsSecondary();

            // Here the separator comes before the items, dividing them from the open-plugin entry
            // that sits above them in the Other submenu.
            if (secondaryPlugins.HasItems())
            {
                var separator = new Separator();
                _secondaryPluginsMenuItems.Add(separator);
            }

            foreach (var pluginTitle in secondaryPlugins)
            {
                var menuItem = GetPsPluginMenuItem(pluginTitle);
                _secondaryPluginsMenuItems.Add(menuItem);
            }

            return _secondaryPluginsMenuItems;
        }

        private FrameworkElement GetOtherPlugins()
        {
            if (_otherPluginsMenuItem != null)
            { 
                return _otherPluginsMenuItem; 
            }

            // The translated header is also the command parameter, so UsePsPluginCommand receives
            // this localized word rather than a plugin title.
            string header = "Other".Translate();
            // Command is executed on the main header.
            _otherPluginsMenuItem = new ParentMenuItem
            {
                Header = header, 
                Command = UsePsPluginCommand, 
                CommandParameter = header
            };

            MenuItem openMenuItem = new MenuItem
            {
                Header = "Open Plugin...".Translate(), 
                Command = SelectPsPluginCommand
            };

            _otherPluginsMenuItem.Items.Add(openMenuItem);

            var secondaryMenuItems = GetSecondaryPlugins();
            foreach (var item in secondaryMenuItems)
            {
                _otherPluginsMenuItem.Items.Add(item);
            }

            return _otherPluginsMenuItem;
        }

        /// <summary>
        /// The header and the command parameter are both the plugin title, so choosing the item
        /// passes that title to UsePsPluginCommand.
        /// </summary>
        private MenuItem GetPsPluginMenuItem(string pluginTitle)
        {
            var menuItem = new MenuItem
            {
                Header = pluginTitle, 
                Command = UsePsPluginCommand, 
                CommandParameter = pluginTitle
            };
            return menuItem;
        }

        /// <summary>
        /// Re-evaluates CanExecute for the four commands this menu exposes, so bound items update
        /// their enabled state.
        /// </summary>
        protected override void RaiseCommandsCanExecute()
        {
            UndoCommand.RaiseCanExecuteChanged();
            RedoCommand.RaiseCanExecuteChanged();

            SelectPsPluginCommand.RaiseCanExecuteChanged();
            UsePsPluginCommand.RaiseCanExecuteChanged();
        }

        #endregion private methods
        
    }
}
