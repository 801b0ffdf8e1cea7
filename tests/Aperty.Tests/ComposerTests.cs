/*
 * Exercises the image composer the way the editor uses it. Each test builds a composer through a
 * Unity container's ComposerFactory and loads a small binary PPM from a temp folder. It then works
 * on layers, edits, masks, stored states and presets, and checks what the composer reports through
 * its layer list and events. WriteImage and RedAt give images whose pixel values are known in
 * advance, so renders can be checked by number. CreatePreset registers an effect under a fresh
 * name and saves a preset for other tests to apply or preview.
 */
using System.Text;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Factories;
using Common.ImageProcessing.Primitives;
using CyraTo;
using ImageProcessing;
using Unity;
using Xunit;

namespace Aperty.Tests;

public class ComposerTests
{
    /// <summary>
    /// The single parameter of every test effect: Amount, with an engine default of 0.
    /// </summary>
    private sealed class AmountParameter : IMiplParameter
    {
        public string GetName() => "Amount";

        public float GetDefaultValue() => 0f;
    }

    /// <summary>
    /// Crop values handed to preset previews, left at their defaults.
    /// </summary>
    private sealed class Crop : ICropAdjustment
    {
        public double CropAngle { get; set; }

        public IntRect CropRect { get; set; }
    }

    /// <summary>
    /// The editor's composer of an image as the preset previews see it.
    /// </summary>
    private sealed class EditorComposer : IBaseImageComposer
    {
        private readonly IComposer _composer;

        public EditorComposer(IComposer composer) => _composer = composer;

        public IComposer GetComposer() => _composer;
    }

    /// <summary>
    /// A binary PPM image of the size, every pixel the given grey.
    /// </summary>
    private static string WriteImage(int width, int height, byte grey = 128)
    {
        return WriteImage(width, height, (x, y) => grey);
    }

    /// <summary>
    /// A binary PPM image of the size, each pixel the grey given for it.
    /// </summary>
    private static string WriteImage(int width, int height, Func<int, int, byte> greyAt)
    {
        string path = Path.Combine(Path.GetTempPath(), "aperty-tests", Guid.NewGuid().ToString("N") + ".ppm");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        byte[] header = Encoding.ASCII.GetBytes($"P6\n{width} {height}\n255\n");
        // Pixels go row by row, with three equal bytes for R, G and B. Index i maps to x = i %
        // width and y = i / width, so a 4×3 image is 12 pixels, or 36 bytes after the header.
        byte[] pixels = Enumerable.Range(0, width * height).SelectMany(i => Enumerable.Repeat(greyAt(i % width, i / width), 3)).ToArray();
        File.WriteAllBytes(path, header.Concat(pixels).ToArray());
        return path;
    }

    private static string NewFolder()
    {
        return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "aperty-tests", Guid.NewGuid().ToString("N"))).FullName;
    }

    /// <summary>
    /// The red of the pixel of a rendered image.
    /// </summary>
    private static float RedAt(ICommonImageInfo image, int x, int y)
    {
        CreatedImageInfo created = Assert.IsType<CreatedImageInfo>(image);
        // Rendered pixels are four floats each, row by row, with red first. For width 8, pixel (5,
        // 4) sits at (4 * 8 + 5) * 4 = 148.
        return created.Pixels[(y * created.Width + x) * 4];
    }

    /// <summary>
    /// A preset of one edit of a registered effect whose Amount is set to the value, made by a
    /// composer of another image in a folder of its own.
    /// </summary>
    private static (PresetInfo Preset, string Folder, ToolDescription Tool) CreatePreset(float amount)
    {
        // A fresh name on each call keeps effect registrations from different tests apart.
        string effect = "Exposure-" + Guid.NewGuid().ToString("N");
        NativeMethods.AimerRegisterEffect(new MiplEffect(effect, 0, new[] { new AmountParameter() }, null));
        var tool = new ToolDescription("Develop", new[] { effect });
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        ILayer layer = composer.GetLayersInfo().Single().Layer;
        IEdit edit = layer.CreateEdit(tool);
        layer.SetEffectParameter(edit.Id, effect, "Amount", amount, null);
        var created = new List<PresetInfo>();
        // The preset comes back only through this event, which must fire exactly once.
        composer.PresetCreated += created.Add;
        string folder = NewFolder();

        composer.CreatePreset(new SavePresetSettings(folder, "Warm"));

        return (Assert.Single(created), folder, tool);
    }

    /// <summary>
    /// A composer made as the program makes it: through the factory its container holds.
    /// </summary>
    private static IComposer CreateComposer(string imagePath)
    {
        IUnityContainer container = new UnityContainer();
        container.RegisterSingleton<IComposerFactory, ComposerFactory>();
        return container.Resolve<IComposerFactory>().CreateComposer(imagePath, "templates", "sRGB", new List<ToolDescription>(),
            new List<ToolDescription>(), new List<IEnumerable<ToolDescription>>(), "image");
    }

    private static IComposer LoadComposer(string imagePath)
    {
        IComposer composer = CreateComposer(imagePath);
        // Tests read the layers straight after this call, so loading must be complete when it
        // returns.
        composer.StartLoadImage(null, null, false);
        return composer;
    }

    [Fact]
    public void LoadedImageBecomesTheBaseLayer()
    {
        string path = WriteImage(4, 3);

        using IComposer composer = LoadComposer(path);

        ExtendedLayerInfo layer = Assert.Single(composer.GetLayersInfo());
        Assert.True(layer.IsBaseLayer);
        // The base layer is named after the file it was loaded from.
        Assert.Equal(Path.GetFileName(path), layer.Name);
        Assert.Equal(new IntSize(4, 3), layer.Layer.GetSize());
    }

    [Fact]
    public void AddedLayerIsReadBackAboveTheBase()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        ILayer added = composer.CreateLayer(WriteImage(2, 2), 0.5f, MiplBlendMode.Multiply, ScaleMode.AspectFit);

        ExtendedLayerInfo[] layers = composer.GetLayersInfo().ToArray();
        Assert.Equal(2, layers.Length);
        // The new layer comes after the base, keeping the opacity and blend mode it was created
        // with.
        Assert.Equal(added.Id, layers[1].Layer.Id);
        Assert.Equal(0.5f, layers[1].Layer.GetOpacity());
        Assert.Equal(MiplBlendMode.Multiply, (MiplBlendMode)layers[1].Layer.GetBlendMode());
    }

    [Fact]
    public void EffectParameterIsSetAndReadBack()
    {
        string effect = "Exposure-" + Guid.NewGuid().ToString("N");
        NativeMethods.AimerRegisterEffect(new MiplEffect(effect, 0, new[] { new AmountParameter() }, null));
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        ILayer layer = composer.GetLayersInfo().Single().Layer;
        IEdit edit = layer.CreateEdit(new ToolDescription("Develop", new[] { effect }));

        layer.SetEffectParameter(edit.Id, effect, "Amount", 0.7f, null);

        IParameter parameter = Assert.Single(layer.GetEditParameters(edit.Id)[effect]);
        // The set value reads back while the default stays the engine's 0, so the edit no longer
        // counts as default.
        Assert.Equal(0.7f, parameter.GetValue());
        Assert.Equal(0f, parameter.GetDefaultValue());
        Assert.False(layer.GetIsEditHasDefaultParameters(edit.Id));
    }

    [Fact]
    public void RestoringAStoredStateUndoesLaterChanges()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        var restored = new List<ProcessingStatusEnum>();
        composer.StateRestored += restored.Add;
        // The state is stored before the layer is added, so restoring it removes that layer and
        // reports Finished exactly once.
        string stateId = composer.StoreState();
        composer.CreateLayer(WriteImage(2, 2), 1f, MiplBlendMode.Normal, ScaleMode.AspectFit);

        composer.RestoreState(stateId);

        Assert.Single(composer.GetLayersInfo());
        Assert.Equal(new[] { ProcessingStatusEnum.Finished }, restored);
    }

    [Fact]
    public void MaskIsAppliedAndCleared()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        string layerId = composer.GetLayersInfo().Single().Layer.Id;
        int strokes = 0;
        composer.StrokeFinished += () => strokes++;

        composer.BeginDrawingForLayer(layerId);
        // One ADD stroke of a round brush at pixel (1, 1) is enough to give the layer a mask.
        composer.SetBrushMode(BrushModesEnum.ADD);
        composer.StartStroke();
        composer.Stroke(new Offset(1, 1), new RoundBrushSettings(1f, 1f, 0f));
        composer.FinishStroke();
        composer.FinishDrawing();
        bool maskedAfterStroke = composer.GetLayersInfo().Single().HasMask;
        composer.BeginDrawingForLayer(layerId);
        // Clearing needs a drawing session of its own on the same layer, and it removes the mask.
        composer.ClearMask();
        composer.FinishDrawing();

        Assert.True(maskedAfterStroke);
        Assert.Equal(1, strokes);
        Assert.False(composer.GetLayersInfo().Single().HasMask);
    }

    [Fact]
    public void UnreadableImageLeavesTheComposerWithoutLayers()
    {
        using IComposer composer = LoadComposer(Path.Combine(Path.GetTempPath(), "aperty-tests", "missing.ppm"));

        // A missing file gives a composer with no base layer, not an exception.
        Assert.Empty(composer.GetLayersInfo());
    }

    [Fact]
    public void UnreadableLayerImageAddsNoLayer()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        // A missing layer image gives null, and the base stays the only layer.
        ILayer added = composer.CreateLayer(Path.Combine(Path.GetTempPath(), "aperty-tests", "missing.ppm"), 1f, MiplBlendMode.Normal, ScaleMode.AspectFit);

        Assert.Null(added);
        Assert.Single(composer.GetLayersInfo());
    }

    [Fact]
    public void UnknownStateCannotBeRestored()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        Assert.Throws<ArgumentException>(() => composer.RestoreState("state-unknown"));
    }

    [Fact]
    public void StrokeNeedsADrawingBegun()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        // A stroke needs BeginDrawingForLayer first.
        Assert.Throws<InvalidOperationException>(() => composer.StartStroke());
    }

    [Fact]
    public void BaseLayerCannotBeRemoved()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        string baseLayerId = composer.GetLayersInfo().Single().Layer.Id;

        Assert.Throws<InvalidOperationException>(() => composer.RemoveLayer(baseLayerId));
    }

    [Fact]
    public void EditHasOnlyItsToolsParameters()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        ILayer layer = composer.GetLayersInfo().Single().Layer;
        // The tool names an effect that was never registered, so setting its parameter throws
        // ArgumentException.
        IEdit edit = layer.CreateEdit(new ToolDescription("Develop", new[] { "Unknown effect" }));

        Assert.Throws<ArgumentException>(() => layer.SetEffectParameter(edit.Id, "Unknown effect", "Amount", 1f, null));
    }

    [Fact]
    public void ShutDownComposerTakesNoMoreWork()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        composer.ShutDown();

        // After ShutDown, a further call such as StoreState throws.
        Assert.Throws<InvalidOperationException>(() => composer.StoreState());
    }

    [Fact]
    public void ViewIsRenderedWholeAtLowResolutionThenInView()
    {
        using IComposer composer = LoadComposer(WriteImage(8, 6));
        var renders = new List<(string Kind, IntRect Rect, int Width)>();
        composer.LowImageDataChanged += (image, compare) => renders.Add(("low", image.GetRenderRect(), ((CreatedImageInfo)image).Width));
        composer.ImageDataChanged += (image, compare) => renders.Add(("view", image.GetRenderRect(), ((CreatedImageInfo)image).Width));
        var statuses = new List<ProcessingStatusEnum>();
        composer.SetContextStatusChanged += statuses.Add;

        // The context is 16×12 on screen for an 8×6 image, showing the region (2, 2, 4, 3).
        composer.SetContext(new ImageContext(new IntSize(16, 12), new IntRect(2, 2, 4, 3)));
        // Reported after the call, as the engine does.
        Assert.True(SpinWait.SpinUntil(() => statuses.Contains(ProcessingStatusEnum.Finished), 5000));

        // The first render is a low-resolution one of the whole 8×6 image at width 4. The second
        // covers only the visible region, at the context width of 16.
        Assert.Equal(new[] { ("low", new IntRect(0, 0, 8, 6), 4), ("view", new IntRect(2, 2, 4, 3), 16) }, renders);
        Assert.Equal(new[] { ProcessingStatusEnum.Processing, ProcessingStatusEnum.Finished }, statuses);
    }

    [Fact]
    public void ExportBlendsTheLayersAtTheSizeAsked()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        // The 2×2 layer is stretched over the 4×3 base, and both are grey 128.
        composer.CreateLayer(WriteImage(2, 2), 1f, MiplBlendMode.Multiply, ScaleMode.ScaleToFill);
        var exports = new List<IExportImageInfo>();
        composer.ExportRequested += exports.Add;

        // Exports at twice the image size: the render rect stays in image units (4×3) while the
        // pixels are 8 wide.
        composer.GenerateDataForExport(new IntSize(8, 6), false);

        ICommonImageInfo image = Assert.Single(exports).GetExportedImage();
        Assert.Equal(new IntRect(0, 0, 4, 3), image.GetRenderRect());
        Assert.Equal(8, ((CreatedImageInfo)image).Width);
        // Multiplying two greys of 128 gives (128/255)², about 0.252, in red at (5, 4), checked to
        // four decimals.
        Assert.Equal(128f / 255f * (128f / 255f), RedAt(image, 5, 4), 4);
    }

    [Fact]
    public void StoredPresetIsAppliedByItsAmount()
    {
        (PresetInfo created, string folder, ToolDescription tool) = CreatePreset(0.6f);
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        var statuses = new List<ProcessingStatusEnum>();
        composer.PresetApplyingStatusChanged += statuses.Add;

        // Applied at strength 0.5, the stored Amount 0.6 becomes 0.6 * 0.5 = 0.3 on a single new
        // edit.
        composer.ApplyWhitePreset(new PresetSettings(Path.Combine(folder, created.Folder), created.Folder, 0.5f), Array.Empty<string>());

        ILayer layer = composer.GetLayersInfo().Single().Layer;
        IEdit edit = Assert.Single(layer.GetEdits());
        Assert.Equal(0.3f, Assert.Single(layer.GetEditParameters(edit.Id)[tool.Effects[0]]).GetValue(), 5);
        Assert.Equal(created.Uuid, composer.GetPresetInfo().Uuid);
        Assert.Equal(0.5f, composer.GetPresetInfo().Amount);
        // The composer remembers the preset's uuid and strength, and the preset is its only
        // change.
        Assert.True(composer.HasOnlyPresetChanges());
        Assert.Equal(ProcessingStatusEnum.Finished, statuses.Last());
    }

    [Fact]
    public void PresetPreviewLeavesTheImageAsItIs()
    {
        (PresetInfo created, string folder, _) = CreatePreset(0.6f);
        IComposerFactory factory = new ComposerFactory();
        using IComposer composer = LoadComposer(WriteImage(4, 3));
        // The preview composer reaches the editor's composer through EditorComposer.
        IPresetPreviewComposer previews = factory.CreatePresetPreviewComposer(new EditorComposer(composer));

        ICommonImageInfo preview = previews.CreatePresetPreview(composer.GetMiplImageId(), new PresetSettings(Path.Combine(folder, created.Folder), created.Folder, 1f),
            new IntSize(2, 2), new Crop(), "sRGB");

        // The preview covers the whole 4×3 image, while the editor's composer gains neither a
        // preset nor an edit.
        Assert.Equal(new IntRect(0, 0, 4, 3), preview.GetRenderRect());
        Assert.Null(composer.GetPresetInfo().Uuid);
        Assert.Empty(composer.GetLayersInfo().Single().Layer.GetEdits());
    }

    [Fact]
    public void PreviewOfAFileShowsItsSavedState()
    {
        string path = WriteImage(4, 3);
        var states = new List<CreatedImageState>();
        using (IComposer composer = LoadComposer(path))
        {
            composer.StateChanged += states.Add;
            // A full black layer goes over the grey base, then DumpState reports the result once
            // through StateChanged.
            composer.CreateLayer(WriteImage(4, 3, 0), 1f, MiplBlendMode.Normal, ScaleMode.ScaleToFill);
            composer.DumpState();
        }

        // The preview is built from the file plus that stored state alone, after the composer is
        // disposed. It shows the black layer, so red is 0.
        ICommonImageInfo preview = new ComposerFactory().CreatePreview(path, false, new StateSettings(Assert.Single(states).State), new IntSize(2, 2), "sRGB");

        Assert.Equal(0f, RedAt(preview, 0, 0));
    }

    [Fact]
    public void PresetThatIsNotThereCannotBeApplied()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        // A folder without the preset makes ApplyWhitePreset throw FileNotFoundException.
        Assert.Throws<FileNotFoundException>(() => composer.ApplyWhitePreset(new PresetSettings(Path.Combine(NewFolder(), "missing"), "missing", 1f), null));
    }
}
