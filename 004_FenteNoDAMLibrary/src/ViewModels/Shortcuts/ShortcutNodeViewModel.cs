/*
 * Base for shortcut nodes built on smart filter models. It supplies a Hide context menu shown only
 * while the node can be hidden. The hide command and its menu item are created lazily and then
 * reused on every call. It also offers a drop target that adds a dragged user shortcut's model to
 * this shortcut's favorite alias.
 */
using System.Collections.ObjectModel;
using System.Windows;
using Common.Infrastructure.ApplicationEnvironment;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;
using Common.Localizer.Helpers;
using Common.UI.DataModels;
using FenteNo.DAM.Core.Models.Nodes;

namespace FenteNo.DAM.Library.ViewModels.Shortcuts
{
    public abstract class ShortcutNodeViewModel : NodeViewModel
    {
        /// <summary>
        /// Yields null when Model is not a smart filter model; Order then falls back to 0.
        /// </summary>
        private SmartFilterNodeModel GetModel() => Model as SmartFilterNodeModel;
        protected IDispatcher Dispatcher { get; }
        private ICommonMenuItem _hideCommonMenuItem;
        private DelegateCommand _hideCommand;
        public float Order => GetModel()?.Order ?? 0;

        public DelegateCommand HideCommand => _hideCommand ??
                                              (_hideCommand =
                                                  new DelegateCommand(HideCommandExecute, HideCommandCanExecute));

        protected override void ItemsDroppedCommandExecute(IDataObject data)
        {
            // The alias is read before the payload is checked, so it is fetched even when the drop
            // carries no user shortcut.
            var favoriteAlias = GetModel().GetFavoriteAlias();

            if (data.TryGetData(out UserShortcutNodeViewModel viewModel))
            {
                viewModel.Model.AddToShortcuts(favoriteAlias);
            }
        }

        protected ShortcutNodeViewModel(SmartFilterNodeModel model, NodeViewModel parent, IDispatcher dispatcher)
             : base(model, parent)
         {
             Dispatcher = dispatcher;
         }
        
        /// <summary>
        /// CanBeHidden is checked on each request, so the menu appears or vanishes as that value
        /// changes; null means no menu.
        /// </summary>
        protected override ObservableCollection<ICommonMenuItem> GetContextMenuItems() 
            => CanBeHidden ? GetHideShortcutContextMenu() : null;


        /// <summary>
        /// Empty: a shortcut node gets no child nodes unless a subclass overrides this.
        /// </summary>
        internal override void PopulateWithChildNodes(NodeViewModel parentNode)
        {
        }

        protected override bool CanItemsDroppedCommandExecute(IDataObject data)
        {
            return data.GetDataPresent(typeof(UserShortcutNodeViewModel));
        }

        protected virtual ICommonMenuItem GetHideMenuItem()
        {
            return _hideCommonMenuItem ??=
                new SelectableMenuItem("Hide".Translate(), HideCommand);
        }
        
        private bool HideCommandCanExecute() => CanBeHidden;

        private void HideCommandExecute() => Hide();

        private ObservableCollection<ICommonMenuItem> GetHideShortcutContextMenu()
        {
            return new ObservableCollection<ICommonMenuItem> { GetHideMenuItem() };
        }
    }
}
