/*
 * Stands in a texture list as a fixed "Add" entry of the Custom category. Its command loads a new
 * custom texture: TextureLoader receives the allowed extensions and returns a file name and an id,
 * ITexturesModel turns these into a ResourceInfo, and NewTextureAdded passes that on to
 * subscribers.
 */
using System;
using Common.Core.DataModels;
using Common.MVVM;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures
{
    public class AddTextureViewModel : ObservableItem, ITextureItem
    {
        private readonly ITexturesModel _texturesModel;
        private readonly TextureLoader _textureLoader;
        private DelegateCommand _addTextureCommand;

        public event Action<ResourceInfo> NewTextureAdded;

        public DelegateCommand AddTextureCommand => _addTextureCommand ?? (_addTextureCommand = new DelegateCommand(LoadCustomTexture));
        /// <summary>
        /// Fixed values make this entry sort under Custom and count as custom; it has no file
        /// behind it.
        /// </summary>
        public string FullName { get; } = "";
        public string Name { get; } = "Add";
        public string Category { get; } = "Custom";
        public bool IsCustom => true;

        public AddTextureViewModel(ITexturesModel texturesModel, TextureLoader textureLoader)
        {
            _texturesModel = texturesModel;
            _textureLoader = textureLoader;
        }

        protected void LoadCustomTexture()
        {
            // Only a successful load from a user-picked file raises NewTextureAdded; when the
            // file's copy fails it carries null and nothing is added.
            if (_textureLoader.TryLoadCustomTexture(_textureLoader.GetTexturesExtensions(), out var fullName, out var guid))
            {
                var resourceInfo = _texturesModel.LoadCustomTexture(fullName, guid);
                NewTextureAdded?.Invoke(resourceInfo);
            }
        }
    }
}
