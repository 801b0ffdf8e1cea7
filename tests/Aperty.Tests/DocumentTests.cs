/*
 * Checks LuminarImageDocument through loading and cleanup, using small in-file implementations of
 * the image, its state and its storage. CreateDocument builds each document over a cache folder of
 * its own. LuminarDeserializeSpecific opens a project whose dictionary names the cached original
 * image, and SWPhotoEditorLoadManager sets up a document from an image file. CleanDocument is
 * checked to clean only once.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Plugin;
using CyraTo;
using FenteNo.Core.Documents;
using FenteNo.Core.Managers;
using PListNet.Nodes;
using Xunit;

namespace Aperty.Tests;

public class DocumentTests
{
    /// <summary>
    /// Reports the full load state, cast to int, whenever it is asked.
    /// </summary>
    private sealed class Image : IMiplImage
    {
        public int GetLoadState() => (int)ImageLoadState.Full;
    }

    /// <summary>
    /// Keeps the last load state set on it so a test can read it back; flip and rotation leave a
    /// pixel as it is.
    /// </summary>
    private sealed class State : IImageState
    {
        public ImageLoadState LoadState;

        public void SetImageLoadState(ImageLoadState state) => LoadState = state;

        public ImageStateInfo ImageStateInfo { get; } = new();

        public IntPoint GetFlipRotatePixel(IntPoint pixel) => pixel;

        public void ZoomScaleChange(double scale) => ImageStateInfo.Scale = scale;
    }

    /// <summary>
    /// The image state is made once per storage and never replaced, which lets a test check that
    /// the render manager holds this same object.
    /// </summary>
    private sealed class Storage : IImageStorage
    {
        public ImageInfo ImageInfo { get; private set; }

        public IImageState ImageState { get; } = new State();

        public ICropAdjustment CropAdjustment { get; set; }

        public void SetImageInfo(ImageInfo imageInfo) => ImageInfo = imageInfo;
    }

    /// <summary>
    /// Each call makes a new temporary subdirectory and has the fake paths provider hand it out as
    /// the cache folder, so cached files do not carry over between tests.
    /// </summary>
    private static LuminarImageDocument CreateDocument() =>
        new("doc", new Storage(), SmallPartsTests.Fake<IPluginManager>.Create().Object) {
            CacheManager = new CacheManager(SmallPartsTests.Fake<IPathsProvider>.Create().Returns("GetCacheFolderPath", Directory.CreateTempSubdirectory().FullName).Object)
        };

    [Fact]
    public async Task ProjectOpensItsCachedOriginalImage()
    {
        // The project maps its original image to the cache key "original".
        var node = new DictionaryNode { ["MPOriginalImagePath"] = new StringNode("original") };
        LuminarImageDocument document = CreateDocument();
        // The cache manager turns the key into a file path, and the file's directory is created
        // before the file is written.
        string original = document.CacheManager.GetPathFileByKey("original");
        Directory.CreateDirectory(Path.GetDirectoryName(original));
        // A two-pixel binary PPM: the header, then three sample bytes per pixel.
        File.WriteAllBytes(original, [.. "P6\n2 1\n255\n"u8, 255, 0, 0, 0, 0, 255]);
        var render = new RenderManager();
        var shownStates = new List<ImageStateInfo>();
        // Keeps every ImageStateInfo the render manager raises; the load is expected to raise
        // exactly one.
        render.ImageStateInfoChanged += shownStates.Add;

        var result = await new LuminarDeserializeSpecific(new MiplImageLoader()).LoadInitialAsync(node, document, "Trip.project", render, CancellationToken.None);

        Assert.True(result.IsSuccess);
        Assert.Same(document, result.Document);
        Assert.NotNull(document.Original);
        Assert.Equal("Trip.project", document.Name);
        // The loader reached this state through SetImageLoadState on this storage's State.
        Assert.Equal(ImageLoadState.Full, ((State)document.ImageStorage.ImageState).LoadState);
        Assert.Same(document.ImageStorage.ImageState, render.ImageState);
        Assert.Single(shownStates);
    }

    [Fact]
    public async Task UnreadableImageGivesALoadImageError()
    {
        // Same project, but nothing is written into the cache, so the original cannot be read: the
        // load fails with LoadImageError and returns no document.
        var node = new DictionaryNode { ["MPOriginalImagePath"] = new StringNode("original") };

        var result = await new LuminarDeserializeSpecific(new MiplImageLoader()).LoadInitialAsync(node, CreateDocument(), "Trip.project", new RenderManager(), CancellationToken.None);

        Assert.False(result.IsSuccess);
        Assert.Equal(DocumentErrorsEnum.LoadImageError, result.ErrorCode);
        Assert.Null(result.Document);
    }

    [Fact]
    public async Task NewImageDocumentIsNamedAfterItsFile()
    {
        LuminarImageDocument document = CreateDocument();
        // A relative path: FileInfo resolves FullName against the working directory, and the file
        // need not exist.
        var imageInfo = new ImageInfo(new FileInfo(Path.Combine("photos", "beach.jpg")));

        await new SWPhotoEditorLoadManager().InitDocumentWithImageAsync(document, new RenderManager(), new Image(), imageInfo, true, CancellationToken.None);

        // Name is the bare file name with its extension, while ImagePath is the full path.
        Assert.Equal("beach.jpg", document.Name);
        Assert.Equal(imageInfo.FileInfo.FullName, document.ImagePath);
        Assert.Same(imageInfo, document.ImageStorage.ImageInfo);
    }

    [Fact]
    public void CleaningADocumentHappensOnce()
    {
        LuminarImageDocument document = CreateDocument();
        int cleaned = 0;
        document.DocumentCleaned += _ => cleaned++;

        document.CleanDocument();
        // The second call must do nothing: DocumentCleaned is raised once and IsDocumentCleaned
        // stays true.
        document.CleanDocument();

        Assert.True(document.IsDocumentCleaned);
        Assert.Equal(1, cleaned);
    }
}
