/*
 * Backs the add-new item in user overlay lists. Its single command asks the overlays loader to try
 * loading a custom overlay, and the result of that attempt is not used here.
 */
using System;
using System.Windows.Input;
using TalleLin.Core.Overlays.Loaders;
using TalleLin.Core.Overlays.Models;
using Common.MVVM;
using Prism.Commands;
using Common.Localizer.Helpers;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays
{
    internal class AddNewOverlayViewModel : ObservableItem, IDisposable
    {
        private readonly IOverlaysLoader _overlaysLoader;
        private DelegateCommand _addCommand;
        public string Name => null;
        public AddNewOverlayViewModel(IOverlaysLoader overlaysLoader)
        {
            _overlaysLoader = overlaysLoader;
        }
        public ICommand AddCommand => _addCommand ??= new DelegateCommand(OnAddNew);
        /// <summary>
        /// Empty body; implementing IDisposable lets the item sit among the IDisposable children
        /// that CreateChildren returns.
        /// </summary>
        public void Dispose()
        {
        }
        private void OnAddNew()
        {
            _overlaysLoader.TryLoadCustomOverlay();
        }
    }
}
