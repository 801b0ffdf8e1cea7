/*
 * A shortcut that mirrors another catalog node: it follows that node's renames and image-count
 * changes, and its context menu removes it from the shortcuts. Removal also stops listening to
 * both its own model and the mirrored one.
 */
using System.Collections.ObjectModel;
using Common.Infrastructure.ApplicationEnvironment;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using FenteNo.DAM.Core.Models.Nodes;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public class UserShortcutNodeViewModel : ShortcutNodeViewModel
    {
        /// <summary>
        /// Kept so the same instance can be unsubscribed from on removal.
        /// </summary>
        private readonly CatalogNodeModel _originalModel;

        public UserShortcutNodeViewModel(UserShortcutNodeModel model, NodeViewModel parent, IDispatcher dispatcher)
            : base(model, parent, dispatcher)
        {
            _originalModel = model.OriginalModel;
            SubscribeOriginalModelEvents(_originalModel);
        }

        /// <summary>
        /// A new command and menu item are made on each call, and unlike the base menu this one
        /// ignores CanBeHidden.
        /// </summary>
        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems()
        {
            var removeCommand = new DelegateCommand(RemoveFromShortcutsCommandExecute);
            var menuItem = new SelectableMenuItem("Remove from Shortcuts".Translate(), removeCommand);

            return new ObservableCollection<ICommonMenuItem> {menuItem};
        }

        private void SubscribeOriginalModelEvents(CatalogNodeModel model)
        {
            model.NodeRenamed += OnNodeNameChanged;
            model.ImagesCountUpdated += OriginalModelOnImagesCountUpdated;
        }
        
        private void UnsubscribeOriginalModelEvents(CatalogNodeModel model)
        {
            model.NodeRenamed -= OnNodeNameChanged;
            model.ImagesCountUpdated -= OriginalModelOnImagesCountUpdated;
        }
        
        /// <summary>
        /// Refreshes this node's count whenever the mirrored node reports a count change.
        /// </summary>
        private void OriginalModelOnImagesCountUpdated()
        {
            RefreshImagesCount();
        }

        /// <summary>
        /// The model removal runs first, then both sets of event subscriptions are dropped so the
        /// removed shortcut gets no further updates.
        /// </summary>
        private void RemoveFromShortcutsCommandExecute()
        {
            Model.RemoveFromShortcuts();
            UnsubscribeModelEvents();
            UnsubscribeOriginalModelEvents(_originalModel);
        }
    }
}
