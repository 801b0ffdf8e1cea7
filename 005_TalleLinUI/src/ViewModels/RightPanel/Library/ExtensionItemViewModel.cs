/*
 * Holds an image path, its model and a lazily built preview. SetDeferredPreview stores a
 * thread-safe factory that runs on the first Preview read, while setting Preview wraps an image
 * that is already built. Preview must not be read before one of the two has been called.
 */
using System;
using System.Windows;
using System.Windows.Media;

using FenteNo.DAM.Core.Extensions.Interfaces;
using FenteNo.DAM.Core.Models;
using Common.MVVM;

namespace TalleLin.UI.ViewModels.RightPanel.Library
{
	public class ExtensionItemViewModel : ObservableItem, IExtensionItem
	{
		private Lazy<ImageSource> _lazyPreview;

		public string ImagePath { get; set; }

		public ImageSource Preview
		{
			get => _lazyPreview.Value;
			set => SetProperty(ref _lazyPreview, new Lazy<ImageSource>(value));
		}

		public IDAMImageModel ImageModel { get; set; }

		public void SetDeferredPreview(Func<ImageSource> previewPathFunction)
		{
			_lazyPreview = new Lazy<ImageSource>(previewPathFunction, true);
		}
	}
}
