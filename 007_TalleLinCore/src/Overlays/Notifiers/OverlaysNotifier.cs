using System;
using System.Collections.Generic;
using TalleLin.Core.Overlays.Models;

namespace TalleLin.Core.Overlays.Notifiers;

/// <summary>
/// One object serves both roles: the core reports through IOverlaysReporter, and listeners
/// subscribe through IOverlaysNotifier.
/// </summary>
internal class OverlaysNotifier : IOverlaysNotifier, IOverlaysReporter
{
    public event Action<Guid, string> OverlayRemoved;

    public event Action<IReadOnlyCollection<IOverlayCategoryModel>> PurchasedOverlaysLoaded;

    public void DeleteOverlay(Guid guid, string filePath)
    {
        OverlayRemoved?.Invoke(guid, filePath);
    }

    public void RaisePurchasedOverlaysLoaded(IReadOnlyCollection<IOverlayCategoryModel> overlays)
    {
        PurchasedOverlaysLoaded?.Invoke(overlays);
    }
}
