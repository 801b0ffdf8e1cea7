/*
 * Groups overlay view models under a title and turns a selection into one of two category actions.
 * An enabled overlay is added to the image through the category model, and anything else sends the
 * user to the shop. The given children are copied into an observable collection once, at
 * construction.
 */
using TalleLin.Core.Overlays.Models;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
namespace TalleLin.UI.ViewModels.RightPanel.Overlays
{
    public class OverlayPackViewModel : ObservableItem
    {
        private readonly IOverlayCategoryModel _categoryModel;
        private ICommand _overlaySelectedCommand;

        public string Title { get; set; }
        public ObservableCollection<BaseOverlayViewModel> Children { get; set; }
        /// <summary>
        /// Created on first access and then reused, so every binding shares one command instance.
        /// </summary>
        public ICommand OverlaySelectedCommand => _overlaySelectedCommand ??= new DelegateCommand<BaseOverlayViewModel>(AddToImage);

        public OverlayPackViewModel(string title,
                                    IEnumerable<BaseOverlayViewModel> children,
                                    IOverlayCategoryModel categoryModel)
        {
            _categoryModel = categoryModel;
            Title = title;
            Children = children.ToObservableCollection();
        }

        private void AddToImage(BaseOverlayViewModel overlayModel)
        {
            // The property pattern fails for null as well as for a disabled overlay, so a null
            // command parameter also ends in GoToShop.
            if (overlayModel is { IsEnable: true })
            {
                _categoryModel.AddOverlayToImage(overlayModel?.OverlayModel);
            }
            else
            {
                _categoryModel.GoToShop();
            }
        }
    }
}
