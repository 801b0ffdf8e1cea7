/*
 * Base for a popup entry with a command that is created on first use and calls the subclass's
 * DownloadMoreTextures; subclasses supply the header.
 */
using System.Windows.Input;
using Prism.Commands;
using BravoRix.Filters.Interfaces;

namespace BravoRix.Filters.ViewModels.Textures
{
    public abstract class BaseDownloadMoreTexturesButtonViewModel : IPopupItem
    {
        private ICommand _downloadMoreCommand;

        public ICommand DownloadMoreCommand => _downloadMoreCommand ?? (_downloadMoreCommand = new DelegateCommand(DownloadMoreTextures));

        public abstract string Header { get; }

        protected abstract void DownloadMoreTextures();
    }
}
