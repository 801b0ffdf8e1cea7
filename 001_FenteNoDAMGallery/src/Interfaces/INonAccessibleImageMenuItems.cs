using Common.UI.Interfaces.MenuItems;
using FenteNo.DAM.Core.Models;
using System.Collections.Generic;

namespace FenteNo.DAM.Gallery.Interfaces;

/// <summary>
/// Gets list of menu items and IsEnabled property states based on the passed models
/// </summary>
public interface INonAccessibleImageMenuItems
{
    /// <summary>
    /// Initializes list of menu items
    /// </summary>
    /// <returns>Initialized list of menu items</returns>
    List<ICommonMenuItem> InitMenuItems();

    /// <summary>
    /// Gets menu items, that calculated with >=1 models
    /// </summary>
    /// <returns>The calculated menu items, we call ICommonMenuItem.UpdateStatus with models</returns>
    List<ICommonMenuItem> GetMenuItems();

    /// <summary>
    /// Called when the image model has been changed
    /// </summary>
    /// <param name="imageModel">The new image model</param>
    void SetCurrentImageModel(IDAMImageModel imageModel);
}
