using System.IO.Compression;
using System.Reflection;
using System.Text;
using Common.Core.Images.Base;
using Common.Core.Models.History;
using Common.Crop.Models;
using Common.Files.Export;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.CommandManagers;
using Common.Settings;
using CyraTo;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.UI.Models;
using Prism.Events;
using TalleLin.Core.Providers;
using Unity;
using Xunit;
using static Common.ImageProcessing.Primitives.ImageOrientationEnum;

namespace Aperty.Tests;

/// <summary>
/// The image commands' rotate and flip, as the start's container joins their handler: in the
/// gallery the selected images turn and the turn reaches export; in the single image view the
/// open image turns as a step of its history.
/// </summary>
[Collection("IOContainer")]
public class FlipRotateTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory("aperty-turn-").FullName;
    private readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));

    public void Dispose()
    {
        Directory.Delete(_folder, true);
        if (Directory.Exists(_paths.GetAppSettingsFolder()))
        {
            Directory.Delete(_paths.GetAppSettingsFolder(), true);
        }
    }

    [Fact]
    public void EachTurnGivesTheOrientationThatShowsTheImageSoTurned()
    {
        // Rotate right, rotate left, flip horizontally, flip vertically.
        (int QuarterTurns, bool IsMirrored)[] turns = { (1, false), (3, false), (0, true), (2, true) };

        Assert.Equal(new[] { RightSideTop, LeftSideBottom, TopRightSide, BottomLeftSide },
            turns.Select(turn => MiplFlipRotateHelper.Turn(TopLeftSide, turn.QuarterTurns, turn.IsMirrored)));
        Assert.Equal(new[] { BottomRightSide, TopLeftSide, LeftSideTop, RightSideBottom },
            turns.Select(turn => MiplFlipRotateHelper.Turn(RightSideTop, turn.QuarterTurns, turn.IsMirrored)));

        ImageOrientationEnum orientation = LeftSideTop;
        for (int i = 0; i < 4; i++)
        {
            orientation = MiplFlipRotateHelper.Turn(orientation, 1, false);
        }

        Assert.Equal(LeftSideTop, orientation);
        Assert.Equal(LeftSideTop, MiplFlipRotateHelper.Turn(MiplFlipRotateHelper.Turn(LeftSideTop, 2, true), 2, true));
    }

    /// <summary>
    /// The size and the pixels (four bytes each) of a PNG file the engine wrote.
    /// </summary>
    internal static (int Width, int Height, byte[] Rgba) ReadPng(string path)
    {
        byte[] bytes = File.ReadAllBytes(path);
        int BigEndian(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        int data = bytes.AsSpan().IndexOf("IDAT"u8);
        using var zlib = new ZLibStream(new MemoryStream(bytes, data + 4, BigEndian(data - 4)), CompressionMode.Decompress);
        using var rows = new MemoryStream();
        zlib.CopyTo(rows);
        int width = BigEndian(16);
        // Each row starts with its filter byte.
        byte[] rgba = rows.ToArray().Where((_, i) => i % (width * 4 + 1) != 0).ToArray();
        return (width, BigEndian(20), rgba);
    }

    [Fact]
    public async Task ImagesTurnedInTheGalleryAreExportedTurnedAndATurnOfTheOpenImageIsUndone()
    {
        var container = StartTests.CreateCoreContainer(_paths);
        container.RegisterInstance<IDAMSettings>(new DAMSettings(Path.Combine(_folder, "settings.json")));
        container.RegisterInstance<ICommonSettings>(new CommonSettings(Path.Combine(_folder, "common.json")));
        container.RegisterInstance(SmallPartsTests.Fake<IApplicationInfo>.Create().Returns("AppName", "Aperty").Object);
        // The gallery's previews are decoded with WPF, which these tests cannot load; nor can the
        // editor's composer tell its events to a UI thread, so the image it opens is told here.
        container.RegisterInstance(SmallPartsTests.Fake<IPreviewImageFactory>.Create().Object);
        string openImage = string.Empty;
        var editor = SmallPartsTests.Fake<IImageComposerStorage>.Create();
        editor.Replies["CurrentImageDocumentGuid"] = _ => openImage;
        container.RegisterInstance(editor.Object);
        NavigationToViewEnum module = NavigationToViewEnum.Gallery;
        var navigation = SmallPartsTests.Fake<INavigationManager>.Create();
        navigation.Replies["IsCurrentModule"] = args => (NavigationToViewEnum)args[0] == module;
        container.RegisterInstance(navigation.Object);
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        IOContainer.Init(container);
        container.Resolve<IFlipRotateHandler>();
        ImageCommandManager commands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ImageCommands;

        // A 6x4 photo, black but for its top right pixel.
        string photos = Directory.CreateDirectory(Path.Combine(_folder, "photos")).FullName;
        byte[] pixels = new byte[6 * 4 * 3];
        pixels[5 * 3] = 255;
        File.WriteAllBytes(Path.Combine(photos, "photo.ppm"), Encoding.ASCII.GetBytes("P6\n6 4\n255\n").Concat(pixels).ToArray());
        string catalogPath = Path.Combine(_folder, "catalog", "Catalog.json");
        await container.Resolve<DBManager>().OpenCatalogAsync(catalogPath);
        IDAMImageModel image = Assert.Single(await ((ImageImportingManager)container.Resolve<IImageImportingManager>()).ImportFolderAsync(photos));
        Assert.False(commands.RotateRight.CanExecute());
        container.Resolve<GalleryManager>().SelectImage(image, null);
        var reports = new List<AdjustmentActionEnum>();
        container.Resolve<IAdjustmentStatesReporter>().ProcessingStarted += reports.Add;

        commands.RotateRight.Execute();
        commands.FlipHorizontal.Execute();

        Assert.Equal(new[] { AdjustmentActionEnum.Rotate, AdjustmentActionEnum.Flip }, reports);
        Assert.Contains($"\"Orientation\": {(int)LeftSideTop}", File.ReadAllText(catalogPath));

        // Exported as the gallery exports it: the file is turned as the image is shown.
        using IImageComposer composer = container.Resolve<IImageComposerCreator>().CreateComposerForGalleryImage(image);
        var model = container.Resolve<ExportDialogModel>();
        typeof(ExportDialogModel).GetField("_cancellationTokenSource", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(model, new CancellationTokenSource());
        var provider = new ImageExportInformationProvider(image);
        var parameters = new ExportParameters { ExportFilePath = Path.Combine(_folder, "photo.png"), FileFormat = FileFormats.PNG, Width = 6, Height = 4 };
        composer.ExportRequested += info => model.ExportImage(info, provider, parameters, false, false);
        composer.GenerateDataForExport(new IntSize(provider.OriginalImageWidth, provider.OriginalImageHeight), false);

        (int width, int height, byte[] rgba) = ReadPng(parameters.ExportFilePath);
        Assert.Equal((4, 6), (width, height));
        // Turned right, then mirrored: the top right pixel shows at the bottom left.
        Assert.Equal(255, rgba[5 * width * 4]);
        Assert.Equal(0, rgba[(5 * width + 3) * 4]);

        // In the single image view the open image turns, and undo turns it back.
        module = NavigationToViewEnum.AdjustView;
        openImage = image.Guid;
        var told = new List<object>();
        container.Resolve<IEventAggregator>().GetEvent<FlipRotateChanged>().Subscribe(told.Add);
        commands.RotateLeft.Execute();
        Assert.Equal(BottomLeftSide, image.DBImage.Orientation);

        Assert.True(await ((ImageOperationManager)container.Resolve<IImageOperationManager>()).UndoAsync());

        Assert.Equal(LeftSideTop, image.DBImage.Orientation);
        Assert.Equal(new object[] { BottomLeftSide, LeftSideTop }, told);
    }
}
