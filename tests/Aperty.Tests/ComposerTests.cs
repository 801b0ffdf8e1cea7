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
    private sealed class AmountParameter : IMiplParameter
    {
        public string GetName() => "Amount";

        public float GetDefaultValue() => 0f;
    }

    /// <summary>
    /// A binary PPM image of the size, every pixel the given grey.
    /// </summary>
    private static string WriteImage(int width, int height, byte grey = 128)
    {
        string path = Path.Combine(Path.GetTempPath(), "aperty-tests", Guid.NewGuid().ToString("N") + ".ppm");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        byte[] header = Encoding.ASCII.GetBytes($"P6\n{width} {height}\n255\n");
        File.WriteAllBytes(path, header.Concat(Enumerable.Repeat(grey, width * height * 3)).ToArray());
        return path;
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
        composer.SetBrushMode(BrushModesEnum.ADD);
        composer.StartStroke();
        composer.Stroke(new Offset(1, 1), new RoundBrushSettings(1f, 1f, 0f));
        composer.FinishStroke();
        composer.FinishDrawing();
        bool maskedAfterStroke = composer.GetLayersInfo().Single().HasMask;
        composer.BeginDrawingForLayer(layerId);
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

        Assert.Empty(composer.GetLayersInfo());
    }

    [Fact]
    public void UnreadableLayerImageAddsNoLayer()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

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
        IEdit edit = layer.CreateEdit(new ToolDescription("Develop", new[] { "Unknown effect" }));

        Assert.Throws<ArgumentException>(() => layer.SetEffectParameter(edit.Id, "Unknown effect", "Amount", 1f, null));
    }

    [Fact]
    public void ShutDownComposerTakesNoMoreWork()
    {
        using IComposer composer = LoadComposer(WriteImage(4, 3));

        composer.ShutDown();

        Assert.Throws<InvalidOperationException>(() => composer.StoreState());
    }
}
