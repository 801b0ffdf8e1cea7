/*
 * Internal counterpart of IOverlaysNotifier whose calls take the same payloads as its two events.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Overlays.Models;

namespace TalleLin.Core.Overlays.Notifiers;

internal interface IOverlaysReporter
{
    void DeleteOverlay(Guid guid, string filePath);

    void RaisePurchasedOverlaysLoaded(IReadOnlyCollection<IOverlayCategoryModel> overlays);
}
