/*
 * Generates preset previews. Neither method returns a value, so completion is signaled through the
 * previewGenerated callback, and the CancellationToken lets the caller stop the work.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Common.Infrastructure.ImageProcessing;
using TalleLin.Core.Templates.Models;
using PresetSettings = Common.ImageProcessing.Primitives.PresetSettings;
using Common.PresetsList.Models.Interfaces;

namespace TalleLin.Core.Templates.Interfaces;

public interface IPresetPreviewComposerCreator
{
    /// <summary>
    /// Batch form for many presets; GeneratePreview handles one preset with explicit settings.
    /// </summary>
    void GeneratePreviews(
        IReadOnlyCollection<INewPresetModel> templateModels,
        Action previewGenerated,
        CancellationToken token);

    void GeneratePreview(
        INewPresetItemModel presetModel,
        PresetSettings presetSettings,
        Action previewGenerated,
        CancellationToken token);
}
