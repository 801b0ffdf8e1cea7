/*
 * Read-only access to all loaded overlays, all overlay categories and the user category.
 */
using System.Collections.Generic;
using TalleLin.Core.Overlays.Models;
using System.IO.Abstractions;
using System.IO;
using Common.ImageProcessing.Primitives;

namespace TalleLin.Core.Overlays.Factories;

public interface IOverlaysStorage
{
    IReadOnlyCollection<IOverlayModel> GetAllOverlays();

    IReadOnlyCollection<IOverlayCategoryModel> GetAllOverlayCategories();

    IOverlayCategoryModel GetUserCategory();

    /// <summary>
    /// Takes a System.IO.FileInfo, while IOverlaysFactory.CreateUserOverlay takes the IFileInfo
    /// abstraction.
    /// </summary>
    IOverlayModel GetUserOverlay(FileInfo file);
}
