/*
 * Public events for an overlay removed, carrying a Guid and a string, and for purchased categories
 * loaded.
 */
using TalleLin.Core.Overlays.Models;
using System;
using System.Collections.Generic;

namespace TalleLin.Core.Overlays.Notifiers;

public interface IOverlaysNotifier
{
    event Action<Guid, string> OverlayRemoved;
    event Action<IReadOnlyCollection<IOverlayCategoryModel>> PurchasedOverlaysLoaded;
}
