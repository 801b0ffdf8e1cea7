/*
 * Creates and caches preset previews: batch or single generation, cancellation of a pending run
 * and cache clearing, with events for a finished preview and a cleared cache.
 */
using System;
using System.Collections.Generic;
using TalleLin.Core.Templates.Models;

namespace TalleLin.Core.Templates.Interfaces;

public interface ITemplateImageCreator
{
    event Action CachedCleared;
    event Action PreviewGenerated;

    void GenerateTemplatesPreview(IReadOnlyCollection<INewPresetModel> templateModels);

    void GenerateTemplatePreview(INewPresetModel templateModel);

    void CancelPreviewGenerationIfNeed();

    void ClearCache();
}
