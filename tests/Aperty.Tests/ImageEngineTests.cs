/*
 * Exercises a native mask image and the engine's cache folder. A 4 by 3 mask is filled, inverted
 * and counted. A cache folder under a unique temp path is resolved, written to and cleaned away.
 */
using Common.ImageProcessing.Primitives;
using CyraTo;
using Xunit;

namespace Aperty.Tests;

public class ImageEngineTests
{
    private static unsafe MiplMaskImage CreateMask(int width, int height)
    {
        return new MiplMaskImage(new MaskImageHandle(NativeMethods.CreateMaskImagePointer(width, height)), new MaskDataHandle(), new IntRect(0, 0, width, height));
    }

    [Fact]
    public void MaskIsFilledInvertedAndCounted()
    {
        MiplMaskImage mask = CreateMask(4, 3);

        // A new 4 by 3 mask has all 12 pixels at zero.
        Assert.Equal(12, mask.ZeroPixelsCount());
        mask.SetFilled();
        Assert.Equal(0, mask.ZeroPixelsCount());
        mask.Invert();
        Assert.Equal(12, mask.ZeroPixelsCount());
        // After a fill with 0.25 and an inversion, no pixel is zero, and the area still covers all
        // 12 pixels.
        mask.SetFillWith(0.25f);
        mask.Invert();
        Assert.Equal(0, mask.ZeroPixelsCount());
        Assert.Equal((uint)12, mask.GetArea());
        Assert.Equal(MiplGLTextureFormat.R32F, mask.GetDataFormat());
        mask.Dispose();
    }

    [Fact]
    public void EngineCacheFolderIsCreatedAndCleaned()
    {
        string appData = Path.Combine(Path.GetTempPath(), "aperty-tests", Guid.NewGuid().ToString("N"));

        // The cache directory must exist on return, since a file is written into it next.
        string cache = MiplInit.GetCacheDirectory(appData);
        File.WriteAllText(Path.Combine(cache, "tile.bin"), "x");
        MiplInit.CleanCache(appData);

        Assert.Equal(Path.Combine(appData, "mipl", "CacheDir"), cache);
        Assert.False(Directory.Exists(cache));
    }
}
