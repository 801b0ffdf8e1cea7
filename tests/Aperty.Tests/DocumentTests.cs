using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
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
    private sealed class Image : IMiplImage
    {
        public int GetLoadState() => (int)ImageLoadState.Full;
    }

    private sealed class Loader : IImageLoader
    {
        public IMiplImage Result = new Image();
        public List<string> Opened = new();

        public IMiplImage LoadImage(string path, string imageGuid, IntSize size, CancellationToken cancellationToken, bool isRawDevelopApply, bool isPreview = false, bool isFastRawPreview = false, long loaderId = -1)
        {
            Opened.Add(path);
            return Result;
        }

        public ImageInfo CreateImageInfo(IMiplImage image, string path, CancellationToken token) => new(new FileInfo(path));
    }

    private sealed class Cache : ICacheManager
    {
        public string GetPathFileByKey(string key) => Path.Combine("cache", key + ".jpg");

        public string GetOriginalNameToResourceByCacheName(string cacheName) => cacheName;

        public void Dispose()
        {
        }
    }

    private sealed class State : IImageState
    {
        public ImageLoadState LoadState;

        public void SetImageLoadState(ImageLoadState state) => LoadState = state;

        public ImageStateInfo ImageStateInfo => null;

        public IntPoint GetFlipRotatePixel(IntPoint pixel) => pixel;
    }

    private sealed class Storage : IImageStorage
    {
        public ImageInfo ImageInfo { get; private set; }

        public IImageState ImageState { get; } = new State();

        public void SetImageInfo(ImageInfo imageInfo) => ImageInfo = imageInfo;
    }

    private sealed class Render : IRenderManager
    {
        public List<string> Calls = new();

        public void ClearRender() => Calls.Add("clear");

        public void SetupRender(IImageStorage imageStorage, IFlipRotateImageService flipRotateImageService, CancellationToken cancellationToken) => Calls.Add("setup");

        public IImageState ImageState => null;

        public event Action<ImageStateInfo> ImageStateInfoChanged;
    }

    private sealed class Plugins : IPluginManager
    {
        public bool IsPluginMode => false;

        public string OriginalImageName => null;

        public void CheckPluginsUpdate()
        {
        }

        public void UninstallLightroomExternalEditor()
        {
        }
    }

    private static LuminarImageDocument CreateDocument() =>
        new("doc", new Storage(), new Plugins()) { CacheManager = new Cache() };

    [Fact]
    public async Task ProjectOpensItsCachedOriginalImage()
    {
        var loader = new Loader();
        var node = new DictionaryNode { ["MPOriginalImagePath"] = new StringNode("original") };
        LuminarImageDocument document = CreateDocument();
        var render = new Render();

        var result = await new LuminarDeserializeSpecific(loader).LoadInitialAsync(node, document, "Trip.project", render, CancellationToken.None);

        Assert.True(result.IsSuccess);
        Assert.Same(document, result.Document);
        Assert.Equal(new[] { Path.Combine("cache", "original.jpg") }, loader.Opened);
        Assert.Same(loader.Result, document.Original);
        Assert.Equal("Trip.project", document.Name);
        Assert.Equal(ImageLoadState.Full, ((State)document.ImageStorage.ImageState).LoadState);
        Assert.Equal(new[] { "clear", "setup" }, render.Calls);
    }

    [Fact]
    public async Task UnreadableImageGivesALoadImageError()
    {
        var loader = new Loader { Result = null };
        var node = new DictionaryNode { ["MPOriginalImagePath"] = new StringNode("original") };

        var result = await new LuminarDeserializeSpecific(loader).LoadInitialAsync(node, CreateDocument(), "Trip.project", new Render(), CancellationToken.None);

        Assert.False(result.IsSuccess);
        Assert.Equal(DocumentErrorsEnum.LoadImageError, result.ErrorCode);
        Assert.Null(result.Document);
    }

    [Fact]
    public async Task NewImageDocumentIsNamedAfterItsFile()
    {
        LuminarImageDocument document = CreateDocument();
        var imageInfo = new ImageInfo(new FileInfo(Path.Combine("photos", "beach.jpg")));

        await new SWPhotoEditorLoadManager().InitDocumentWithImageAsync(document, new Render(), new Image(), imageInfo, true, CancellationToken.None);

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
        document.CleanDocument();

        Assert.True(document.IsDocumentCleaned);
        Assert.Equal(1, cleaned);
    }
}
