/*
 * Loads overlays: DeserializeAsync runs a full asynchronous load, TryDeserializeOverlays reads one
 * collections directory into categories, and OverlaysChanged reports a category with its overlay
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;
using TalleLin.Core.Overlays.Models;

namespace TalleLin.Core.Overlays.Serialization;

public interface IOverlaysDeserializer
{
    event Action<IOverlayCategoryModel, OverlayType> OverlaysChanged;

    Task DeserializeAsync();

    bool TryDeserializeOverlays(IDirectoryInfo collectionsDirectory, out IReadOnlyCollection<IOverlayCategoryModel>
       overlays);
}
