/*
 * Declares a texture item with normal and selected preview bitmaps, a command to change the
 * texture, synchronous and asynchronous thumbnail preloading, resource info, a model update and an
 * applying flag.
 */
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Prism.Commands;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.Interfaces;

public interface IImageTextureItem : ITextureItem
{
	BitmapSource TexturePreview { get; }

	BitmapSource TextureSelectedPreview { get; }

	DelegateCommand ChangeTextureCommand { get; }

	Task PreloadTextureThumbnailsAsync();

	void PreloadTextureThumbnails();

	ResourceInfo GetResourceInfo();

	void UpdateModel(ITexturesModel model);

	void SetIsApplying(bool isApplying);

	void UpdateIsApplying();
}
