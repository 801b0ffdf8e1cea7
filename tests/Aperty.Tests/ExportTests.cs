/*
 * xUnit builds a new instance of the class for every test, so each test gets its own folder, event
 * aggregator and fakes. Each test writes a grey PPM and loads it into a real composer; the
 * composer's ExportRequested event hands the rendered data to ExportDialogModel. The written file
 * is then checked by parsing its JPEG, PNG or TIFF header. Private fields of the model and of
 * ExportDialog are set by reflection, as the dialog code would set them. The PathValidator tests
 * steer the overwrite question through the answer the faked message box returns.
 */
using System.Reflection;
using System.Text;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Models.History;
using Common.Files.Export;
using Common.Core.Interfaces.History;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Native.Helpers;
using Common.Plugin;
using CyraTo;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.UI.DataModels;
using FenteNo.UI.Helpers;
using FenteNo.UI.Models;
using ImageProcessing;
using Prism.Events;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Providers;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Part 024's export: an image the composer renders is written by the export model to the file
/// the export parameters name, after the path validator has had its say; and the plugin round trip
/// writes the result over the host's file. The progress that ExportDialogModel.ShowProgress shows
/// needs WPF, so the tests start it as ShowProgress does without the window (StartProgress).
/// </summary>
[Collection("IOContainer")]
public class ExportTests : IDisposable
{
    /// <summary>
    /// Each test instance writes into a fresh temporary folder, and Dispose removes the folder with
    /// everything in it.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("aperty-export").FullName;
    private readonly EventAggregator _events = new();
    /// <summary>
    /// Holds every ExportFinished payload in the order published; comparing it with a one-element
    /// array checks that an export ends exactly once.
    /// </summary>
    private readonly List<ExportResultEnum> _results = new();
    /// <summary>
    /// The dialog creator hands out _messageBox for CustomMessageBox. Every overwrite question
    /// PathValidator asks is therefore recorded in _messageBox.Calls and answered with whatever
    /// ShowDialog is set to return.
    /// </summary>
    private readonly SmallPartsTests.Fake<IDialogCreator> _dialogs = SmallPartsTests.Fake<IDialogCreator>.Create();
    private readonly SmallPartsTests.Fake<ICustomMessageBox> _messageBox = SmallPartsTests.Fake<ICustomMessageBox>.Create();

    public ExportTests()
    {
        // IOContainer is static, so each test replaces the container the previous test set. The
        // class is in the IOContainer xUnit collection, whose tests xUnit runs one after another,
        // so no two tests ever share a container.
        var container = new UnityContainer();
        container.RegisterInstance<IEventAggregator>(_events);
        IOContainer.Init(container);
        // Subscribing before any export lets _results see each ExportFinished that arrives through
        // this aggregator.
        _events.GetEvent<ExportFinished>().Subscribe(_results.Add);
        _dialogs.Returns("CustomMessageBox", _messageBox.Object);
    }

    public void Dispose()
    {
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// A binary PPM image of the size, every pixel the given grey.
    /// </summary>
    private string WriteImage(string name, int width, int height, byte grey = 128)
    {
        // For 6 by 4, the header "P6\n6 4\n255\n" is followed by 6 × 4 × 3 = 72 bytes, one red,
        // green and blue sample per pixel, all set to grey.
        string path = Path.Combine(_folder, name);
        byte[] header = Encoding.ASCII.GetBytes($"P6\n{width} {height}\n255\n");
        File.WriteAllBytes(path, header.Concat(Enumerable.Repeat(grey, width * height * 3)).ToArray());
        return path;
    }

    /// <summary>
    /// The editor's composer of the image, as the composer creator makes it.
    /// </summary>
    private static ImageComposer CreateComposer(string imagePath)
    {
        // With every tool list empty, the composer renders the image with no edits; the string
        // arguments are passed as they stand.
        IComposer composer = new ComposerFactory().CreateComposer(imagePath, "templates", "sRGB", new List<ToolDescription>(),
            new List<ToolDescription>(), new List<IEnumerable<ToolDescription>>(), "image");
        // The image starts loading before the composer is wrapped, so GenerateDataForExport has an
        // image to render.
        composer.StartLoadImage(null, null, false);
        // History, state and local-history managers are fakes, and the wrapper gets its own
        // EventAggregator, not _events.
        return new ImageComposer(composer, null, null, new ImageOperationManager(), SmallPartsTests.Fake<IHistoryNavigator>.Create().Object,
            new EventAggregator(), SmallPartsTests.Fake<IStateManager>.Create().Object, SmallPartsTests.Fake<ILocalHistoriesManager>.Create().Object,
            new ProcessingStatusReporter());
    }

    /// <summary>
    /// The source image's path, file name and original size, from which the tests name and size the
    /// output.
    /// </summary>
    private static SmallPartsTests.Fake<IExportInformationProvider> CreateProvider(string imagePath, int width, int height)
    {
        return SmallPartsTests.Fake<IExportInformationProvider>.Create()
            .Returns("OriginalImagePath", imagePath)
            .Returns("ExportFileName", Path.GetFileName(imagePath))
            .Returns("OriginalImageWidth", width)
            .Returns("OriginalImageHeight", height);
    }

    private ExportDialogModel CreateModel(IPluginManager pluginManager = null, IPluginHelper pluginHelper = null, IExportCallback exportCallback = null)
    {
        // Plugin manager and helper are fakes unless the test passes its own. The PathValidator
        // shares _dialogs, so its questions reach _messageBox. exportCallback stays null except in
        // the mail test.
        return new ExportDialogModel(pluginManager ?? SmallPartsTests.Fake<IPluginManager>.Create().Object,
            pluginHelper ?? SmallPartsTests.Fake<IPluginHelper>.Create().Object, new PathValidator(_dialogs.Object),
            SmallPartsTests.Fake<IApplicationInfo>.Create().Returns("AppName", "Aperty").Object, new ImageWriterWrapper(new MiplImageWriter(null)), exportCallback);
    }

    /// <summary>
    /// What ShowProgress does, less showing the progress window: the export's cancellation source
    /// and its progress reporter.
    /// </summary>
    private static BlockingProgressInfo StartProgress(ExportDialogModel model, CancellationTokenSource cancellation, int itemsCount = 1)
    {
        var progressInfo = new BlockingProgressInfo("Exporting...", itemsCount == 1, cancellation);
        var reporter = new ExportProgressReporter(progressInfo);
        // progress.TotalItems reports this count; batch tests pass 2 so that a cancelled batch can
        // be seen stopping at 1 of 2.
        reporter.SetTotalCount(itemsCount);
        // GetField returns null for an unknown field, and the ! then turns a renamed field into a
        // NullReferenceException here, which fails every test that calls StartProgress.
        typeof(ExportDialogModel).GetField("_cancellationTokenSource", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(model, cancellation);
        typeof(ExportDialogModel).GetField("_reporter", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(model, reporter);
        return progressInfo;
    }

    /// <summary>
    /// The width and height of a JPEG (from its frame header), PNG (IHDR) or TIFF (tags 256 and
    /// 257) file, and which of the three it is.
    /// </summary>
    private static (string Format, int Width, int Height) ReadBack(string path)
    {
        byte[] bytes = File.ReadAllBytes(path);
        // A JPEG opens with FF D8. Each segment after it is FF, a marker code, and a big-endian
        // length that counts its own two bytes, so the next marker lies 2 + length bytes on; an
        // APP0 at offset 2 with length 16 moves position to 20. The walk stops at C0, the baseline
        // frame header: bytes 5–6 after its FF hold the height and 7–8 the width.
        if (bytes[0] == 0xFF && bytes[1] == 0xD8)
        {
            int position = 2;
            while (bytes[position + 1] != 0xC0)
                position += 2 + (bytes[position + 2] << 8 | bytes[position + 3]);
            // A complete file ends with FF D9.
            Assert.Equal(new byte[] { 0xFF, 0xD9 }, bytes[^2..]);
            return ("JPEG", bytes[position + 7] << 8 | bytes[position + 8], bytes[position + 5] << 8 | bytes[position + 6]);
        }

        // After the 8-byte signature come IHDR's 4-byte length and 4-byte type, so the width sits
        // at bytes 16–19 and the height at 20–23, both big-endian.
        if (bytes[0] == 0x89 && Encoding.ASCII.GetString(bytes, 1, 3) == "PNG")
            return ("PNG", bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19], bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);

        // Only little-endian ("II") TIFF is accepted. TiffTag reads with BitConverter, which
        // follows the machine's byte order, so its reads match these files on little-endian
        // machines.
        Assert.Equal("II", Encoding.ASCII.GetString(bytes, 0, 2));
        return ("TIFF", TiffTag(bytes, 256), TiffTag(bytes, 257));
    }

    private static int TiffTag(byte[] bytes, ushort tag)
    {
        // Bytes 4–7 give the offset of the first directory: a 2-byte entry count, then 12-byte
        // entries of tag, type, count and a 4-byte value or offset. With the directory at 8 and
        // ten entries, the entries sit at 10, 22 … 118, and the loop stops before 130.
        int directory = BitConverter.ToInt32(bytes, 4);
        for (int entry = directory + 2; entry < directory + 2 + BitConverter.ToUInt16(bytes, directory) * 12; entry += 12)
        {
            if (BitConverter.ToUInt16(bytes, entry) == tag)
                return BitConverter.ToUInt16(bytes, entry + 2) == 3 ? BitConverter.ToUInt16(bytes, entry + 8) : BitConverter.ToInt32(bytes, entry + 8);
        }

        // Only the first directory is searched.
        throw new InvalidDataException($"No tag {tag}.");
    }

    /// <summary>
    /// Renders the image at the parameters' size and writes it through the export model, as the
    /// export dialog does for one image.
    /// </summary>
    private static void Export(ImageComposer composer, ExportDialogModel model, IExportInformationProvider provider, ExportParameters parameters)
    {
        // The handler is attached before rendering starts; it passes the rendered info straight to
        // ExportImage with this provider and these parameters.
        composer.ExportRequested += info => model.ExportImage(info, provider, parameters, false, false);
        // The tests assert as soon as Export returns, so they rely on ExportRequested having been
        // raised and handled inside this call.
        composer.GenerateDataForExport(new IntSize(parameters.Width, parameters.Height), parameters.GetIsTransparencyForRenderExport());
    }

    [Fact]
    public void ImageIsExportedAtTheChosenSizeAndReadBack()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        using ImageComposer composer = CreateComposer(image);
        var provider = CreateProvider(image, 6, 4);
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource());
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, false) { FileLocationPath = _folder };
        // The output takes the provider's file name with the format's extension: photo.ppm and the
        // default JPEG give photo.jpg.
        parameters.SetOriginalFileName(model.GetFilePath(provider.Object));
        parameters.ResizeParameters.IsResize = true;
        // Setting only the width keeps the 6:4 shape, so a width of 3 gives a height of 2, the (3,
        // 2) read back below.
        parameters.ResizeParameters.Width = 3;

        Export(composer, model, provider.Object, parameters.AsExportParameters(provider.Object));

        Assert.Equal(("JPEG", 3, 2), ReadBack(Path.Combine(_folder, "photo.jpg")));
        Assert.Equal(new[] { ExportResultEnum.Success }, _results);
        // Nothing stood at the target path, so the validator asked nothing.
        Assert.Empty(_messageBox.Calls);
    }

    [Fact]
    public void PngIsWrittenTurnedAsTheGalleryShowsTheImage()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        using ImageComposer composer = CreateComposer(image);
        // RightSideTop turns the 6 by 4 render a quarter turn, so the PNG comes back 4 wide and 6
        // high.
        var provider = CreateProvider(image, 6, 4).Returns("FlipRotateInfo", ImageOrientationEnum.RightSideTop);
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource());
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, false) { FileLocationPath = _folder, SelectedFormat = FileFormats.PNG };
        parameters.SetOriginalFileName(image);

        Export(composer, model, provider.Object, parameters.AsExportParameters(provider.Object));

        Assert.Equal(("PNG", 4, 6), ReadBack(Path.Combine(_folder, "photo.png")));
    }

    [Fact]
    public void DngIsWrittenByTheComposerWithTheGalleryOrientation()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        using ImageComposer composer = CreateComposer(image);
        var provider = CreateProvider(image, 6, 4).Returns("FlipRotateInfo", ImageOrientationEnum.BottomRightSide);
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource());
        // These parameters ask for DNG but name a .jpg path; ExportDngImage rewrites the
        // extension, as the photo.DNG assertion shows.
        var parameters = new ExportParameters { ExportFilePath = Path.Combine(_folder, "photo.jpg"), FileFormat = FileFormats.DNG, Width = 6, Height = 4 };
        var statuses = new List<bool>();
        // Each status the composer reports is recorded, and SetExifToDNGImage runs from the
        // parameters. A single true means one DNG write, reported as a success.
        composer.ExportStatusRequested += status =>
        {
            statuses.Add(status);
            model.SetExifToDNGImage(parameters);
        };

        Assert.True(model.ExportDngImage(provider.Object, parameters, false));
        // SetExifToDNGImage reads these parameters when the status fires during
        // ExportCurrentImageToDNG, so the orientation must be copied in before that call.
        parameters.FlipRotateInfo = provider.Object.FlipRotateInfo;
        composer.ExportCurrentImageToDNG(parameters.ExportFilePath);

        Assert.Equal(Path.Combine(_folder, "photo.DNG"), parameters.ExportFilePath);
        Assert.Equal(new[] { true }, statuses);
        // DNG is TIFF-based with an "II" header, so ReadBack's TIFF branch reads its size.
        Assert.Equal(("TIFF", 6, 4), ReadBack(parameters.ExportFilePath));
        // Tag 274 is TIFF Orientation; here BottomRightSide is written as 3.
        Assert.Equal(3, TiffTag(File.ReadAllBytes(parameters.ExportFilePath), 274));
    }

    [Fact]
    public void ExistingFileIsKeptWhenTheUserKeepsBoth()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        File.WriteAllText(Path.Combine(_folder, "photo.jpg"), "earlier export");
        using ImageComposer composer = CreateComposer(image);
        var provider = CreateProvider(image, 6, 4);
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource());
        // No means keep both: the earlier file stays, and the export goes to the next free name,
        // photo_1.jpg.
        _messageBox.Returns("ShowDialog", DialogResult.No);
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, false) { FileLocationPath = _folder };
        parameters.SetOriginalFileName(image);
        var exportParameters = parameters.AsExportParameters(provider.Object);

        Export(composer, model, provider.Object, exportParameters);

        Assert.Equal("earlier export", File.ReadAllText(Path.Combine(_folder, "photo.jpg")));
        Assert.Equal(Path.Combine(_folder, "photo_1.jpg"), exportParameters.ExportFilePath);
        Assert.Equal(("JPEG", 6, 4), ReadBack(exportParameters.ExportFilePath));
        // Exactly one question was asked, with Yes, No and Cancel buttons, passed as the call's
        // first argument.
        var question = (MessageBoxInfo)Assert.Single(_messageBox.Calls).Args[0];
        Assert.Equal(CustomMessageBoxButton.YesNoCancel, question.Buttons);
    }

    [Fact]
    public void ExistingFileIsReplacedOrLeftAsTheUserAnswers()
    {
        string target = Path.Combine(_folder, "photo.jpg");
        File.WriteAllText(target, "earlier export");
        var validator = new PathValidator(_dialogs.Object);
        string path = null;

        // Yes replaces the file: ValidatePath returns true and leaves the path on the existing
        // file.
        _messageBox.Returns("ShowDialog", DialogResult.Yes);
        Assert.True(validator.ValidatePath(target, ref path, false));
        Assert.Equal(target, path);

        _messageBox.Returns("ShowDialog", DialogResult.Cancel);
        // Cancel refuses the path, and so does an empty path.
        Assert.False(validator.ValidatePath(target, out _));
        Assert.False(validator.ValidatePath(string.Empty, out _));
    }

    [Fact]
    public void CancelledExportWritesNothingButStillEnds()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        File.WriteAllText(Path.Combine(_folder, "photo.jpg"), "earlier export");
        using ImageComposer composer = CreateComposer(image);
        var provider = CreateProvider(image, 6, 4);
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource());
        // Cancel stops the write, so the earlier file is untouched and no second JPEG appears, yet
        // ExportFinished still reports Success.
        _messageBox.Returns("ShowDialog", DialogResult.Cancel);
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, false) { FileLocationPath = _folder };
        parameters.SetOriginalFileName(image);

        Export(composer, model, provider.Object, parameters.AsExportParameters(provider.Object));

        Assert.Equal("earlier export", File.ReadAllText(Path.Combine(_folder, "photo.jpg")));
        Assert.Single(Directory.GetFiles(_folder, "*.jpg"));
        Assert.Equal(new[] { ExportResultEnum.Success }, _results);
    }

    [Fact]
    public void ChoiceForAllHoldsForTheFollowingFilesOnlyWhereItMay()
    {
        File.WriteAllText(Path.Combine(_folder, "a.jpg"), "a");
        File.WriteAllText(Path.Combine(_folder, "b.jpg"), "b");
        var validator = new PathValidator(_dialogs.Object);
        // The answer combines No with CheckboxChecked, the ticked "apply to all" box.
        _messageBox.Returns("ShowDialog", DialogResult.No | DialogResult.CheckboxChecked);
        string path = null;

        // With CanApplyToAll still false, the checkbox is ignored and both files are asked about:
        // two calls.
        validator.ValidatePath(Path.Combine(_folder, "a.jpg"), ref path, false);
        validator.ValidatePath(Path.Combine(_folder, "b.jpg"), ref path, false);
        Assert.Equal(2, _messageBox.Calls.Count);

        // Now the first answer (the third call) is remembered with its ticked box, so b.jpg brings
        // no question and gets the keep-both name b_1.jpg.
        validator.CanApplyToAll = true;
        validator.ValidatePath(Path.Combine(_folder, "a.jpg"), ref path, false);
        validator.ValidatePath(Path.Combine(_folder, "b.jpg"), ref path, false);
        Assert.Equal(3, _messageBox.Calls.Count);
        Assert.Equal(Path.Combine(_folder, "b_1.jpg"), path);

        // Resetting forgets the remembered answer, so a.jpg brings a fourth question.
        validator.ResetToDefault(false);
        validator.ValidatePath(Path.Combine(_folder, "a.jpg"), ref path, false);
        Assert.Equal(4, _messageBox.Calls.Count);
    }

    [Fact]
    public void PluginResultsAndLightroomKeepBothWithoutAsking()
    {
        string target = Path.Combine(_folder, "photo.tif");
        File.WriteAllText(target, "host file");
        var validator = new PathValidator(_dialogs.Object);
        string path = null;

        // In plugin mode, an existing target is overwritten without a question, and the path stays
        // the same.
        Assert.True(validator.ValidatePath(target, ref path, isPluginMode: true));
        Assert.Equal(target, path);
        // ResetToDefault(true) makes even a normal call keep both files, naming the new one
        // photo_1.tif, again without asking.
        validator.ResetToDefault(isLightroomPlugin: true);
        Assert.True(validator.ValidatePath(target, ref path, false));
        Assert.Equal(Path.Combine(_folder, "photo_1.tif"), path);
        Assert.Empty(_messageBox.Calls);
    }

    [Fact]
    public void EachImageOfAMultipleExportKeepsItsNameAndFitsTheChosenSize()
    {
        // The dialog's size is 600 by 400 and the resize width is 300, so each image must fit a
        // 300 by 200 box.
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 600, 400, true) { FileLocationPath = _folder, SelectedFormat = FileFormats.TIFF };
        parameters.ResizeParameters.IsResize = true;
        parameters.ResizeParameters.Width = 300;

        var exports = parameters.AsExportParameters(new[] { CreateProvider("/images/wide.cr2", 600, 400).Object, CreateProvider("/images/tall.jpg", 400, 800).Object });

        // Each output keeps its source's name with the TIFF extension; the source files need not
        // exist.
        Assert.Equal(new[] { Path.Combine(_folder, "wide.tif"), Path.Combine(_folder, "tall.tif") }, exports.Select(export => export.Parameters.ExportFilePath));
        // Each image keeps its own shape inside the box: wide 600×400 halves to 300×200, while
        // tall 400×800 is bound by the height, a quarter, giving 100×200.
        Assert.Equal(new[] { (300, 200), (100, 200) }, exports.Select(export => (export.Parameters.Width, export.Parameters.Height)));
        Assert.True(parameters.ExportParameters.CanExport());
    }

    [Fact]
    public void ExportNeedsAFileNameAndASize()
    {
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 600, 400, false);
        int changes = 0;
        // Setting the original name raises FileNameChanged once.
        parameters.ExportParameters.FileNameChanged = () => changes++;
        parameters.SetOriginalFileName("/images/a:b?.jpg");
        parameters.ResizeParameters.IsResize = true;
        parameters.ResizeParameters.Width = 0;

        Assert.Equal(1, changes);
        // ':' and '?' are not allowed in Windows file names, so the name from "a:b?.jpg" blocks
        // export there and only there.
        Assert.Equal(OperatingSystem.IsWindows(), !parameters.ExportParameters.CanExport());
        // A resize width of 0 blocks the resize parameters.
        Assert.False(parameters.ResizeParameters.CanExport());
        // A name of white space alone blocks export on every system.
        parameters.ExportParameters.FileName = " ";
        Assert.False(parameters.ExportParameters.CanExport());
    }

    [Fact]
    public void PluginFormatFollowsTheHostsFileAndOnlyPngAndTiffKeepTransparency()
    {
        // The host file's extension sets the format, whatever its case: JPEG and PNG keep theirs,
        // while .psd falls back to TIFF.
        Assert.Equal(FileFormats.JPEG, ExportParameters.GetPluginFileFormat("/host/photo.JPEG"));
        Assert.Equal(FileFormats.PNG, ExportParameters.GetPluginFileFormat("/host/photo.png"));
        Assert.Equal(FileFormats.TIFF, ExportParameters.GetPluginFileFormat("/host/photo.psd"));
        var parameters = ExportParameters.GetPluginParameters(new System.Drawing.Size(6, 4));
        // The plugin parameters take the host's size and write TIFF at quality 100.
        Assert.Equal((6, 4, FileFormats.TIFF, 100), (parameters.Width, parameters.Height, parameters.FileFormat, parameters.Quality));
        parameters.IsSaveTransparency = true;
        // Transparency is kept for TIFF and dropped once the format is JPEG.
        Assert.True(parameters.GetIsTransparencyForRenderExport());
        parameters.FileFormat = FileFormats.JPEG;
        Assert.False(parameters.GetIsTransparencyForRenderExport());
    }

    [Fact]
    public void BatchCancelledAfterAnImageStopsWithTheImageCounted()
    {
        string image = WriteImage("photo.ppm", 6, 4);
        using ImageComposer composer = CreateComposer(image);
        var provider = CreateProvider(image, 6, 4);
        var model = CreateModel();
        var cancellation = new CancellationTokenSource();
        BlockingProgressInfo progress = StartProgress(model, cancellation, 2);
        var parameters = new ExportParameters { ExportFilePath = Path.Combine(_folder, "photo.jpg"), Width = 6, Height = 4 };
        bool? written = null;
        composer.ExportRequested += info => written = model.ExportImages(info, provider.Object, parameters);

        // The handler runs inside this call, so the first image is written and counted before the
        // cancel.
        composer.GenerateDataForExport(new IntSize(6, 4), false);
        cancellation.Cancel();

        // The image already written counts as done: processed 1 of 2.
        Assert.True(written);
        Assert.Equal((1, 2), (progress.ProcessedItems, progress.TotalItems));
        // With the token cancelled, ExportDngImages throws, yet ProcessedItems rises to 2, so the
        // item is counted before the throw.
        Assert.Throws<OperationCanceledException>(() => model.ExportDngImages(provider.Object, parameters, false));
        Assert.Equal(2, progress.ProcessedItems);
    }

    /// <summary>
    /// The program's container, with the command line a host starts the program with.
    /// </summary>
    private static (IUnityContainer Container, PluginHelper Helper) CreatePluginContainer(params string[] args)
    {
        // The Guid in "N" format gives each container its own settings folder.
        var container = StartTests.CreateCoreContainer(new L5PathsProvider("ApertyTests" + Guid.NewGuid().ToString("N")));
        var helper = new PluginHelper();
        // PluginHelper.Init gets the arguments with "Aperty" in front; ArgumentsProvider gets them
        // without it.
        helper.Init(new[] { "Aperty" }.Concat(args).ToArray());
        container.RegisterInstance<IPluginHelper>(helper);
        container.RegisterInstance<IPluginManager>(new PluginManager(helper, new ArgumentsProvider(args)));
        return (container, helper);
    }

    /// <summary>
    /// What StartExportForPlugin does, less showing the progress window.
    /// </summary>
    private void StartExportForPlugin(IExportDialog exportDialog, IUnityContainer container)
    {
        var model = CreateModel(container.Resolve<IPluginManager>(), container.Resolve<IPluginHelper>());
        StartProgress(model, new CancellationTokenSource());
        // The field belongs to ExportDialog, so container.Resolve<IExportDialog> must give an
        // ExportDialog; with any other type, SetValue throws ArgumentException.
        typeof(ExportDialog).GetField("_exportDialogModel", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(exportDialog, model);
    }

    [Fact]
    public void PhotoshopGetsTheResultOverTheFileItHandedOver()
    {
        string handed = WriteImage("host-copy.tif", 6, 4);
        var (container, _) = CreatePluginContainer("-plugin", "-photoshop", handed);
        var exportDialog = container.Resolve<IExportDialog>();
        using ImageComposer composer = CreateComposer(handed);
        var provider = CreateProvider(handed, 6, 4);
        StartExportForPlugin(exportDialog, container);
        string result = null;
        // ExportImagePlugin returns the path it wrote.
        composer.ExportRequested += info => result = exportDialog.ExportImagePlugin(info, provider.Object);

        composer.GenerateDataForExport(new IntSize(6, 4), true);
        // FinishExportForPlugin runs after the render, before the single Success is checked.
        exportDialog.FinishExportForPlugin();

        Assert.Equal(handed, result);
        // The handed file held PPM bytes under a .tif name, so reading it back as a 6 by 4 TIFF
        // shows it was overwritten.
        Assert.Equal(("TIFF", 6, 4), ReadBack(handed));
        Assert.Equal(new[] { ExportResultEnum.Success }, _results);
    }

    [Fact]
    public void ExternalEditorWritesATiffBesideTheImageWithoutOverwriting()
    {
        string original = WriteImage("photo.ppm", 6, 4);
        File.WriteAllText(Path.Combine(_folder, "photo.tif"), "earlier edit");
        var (container, _) = CreatePluginContainer("-plugin", "-external", original);
        var exportDialog = container.Resolve<IExportDialog>();
        using ImageComposer composer = CreateComposer(original);
        StartExportForPlugin(exportDialog, container);
        string result = null;
        composer.ExportRequested += info => result = exportDialog.ExportImagePlugin(info, CreateProvider(original, 6, 4).Object);

        composer.GenerateDataForExport(new IntSize(6, 4), true);

        // The result lands beside the original with the suffix _0, not the _1 the path validator
        // gives, and the earlier photo.tif is kept.
        Assert.Equal(Path.Combine(_folder, "photo_0.tif"), result);
        Assert.Equal(("TIFF", 6, 4), ReadBack(result));
        Assert.Equal("earlier edit", File.ReadAllText(Path.Combine(_folder, "photo.tif")));
    }

    /// <summary>
    /// Renders each image and writes it through the export model, as the export dialog does for
    /// several images (ExportDialogViewModel.HandleMultiExportAsync).
    /// </summary>
    private static void ExportEach(ExportDialogModel model, ParametersViewModel parameters, IEnumerable<IExportInformationProvider> providers)
    {
        // Each export gets its own composer, disposed at the end of its loop pass, and its handler
        // passes that export's provider and parameters to ExportImages.
        foreach (FileExportParameters export in parameters.AsExportParameters(providers))
        {
            using ImageComposer composer = CreateComposer(export.InfoProvider.OriginalImagePath);
            composer.ExportRequested += info => model.ExportImages(info, export.InfoProvider, export.Parameters);
            composer.GenerateDataForExport(new IntSize(export.Parameters.Width, export.Parameters.Height), false);
        }
    }

    [Fact]
    public void Tiff16WritesEachImageWithSixteenBitSamples()
    {
        string[] images = { WriteImage("light.ppm", 6, 4, 200), WriteImage("dark.ppm", 6, 4, 64) };
        var model = CreateModel();
        StartProgress(model, new CancellationTokenSource(), 2);
        // What the share menu's "TIFF • 16 bits" sets on the export dialog's parameters.
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, true) { FileLocationPath = _folder, SelectedFormat = FileFormats.TIFF };
        parameters.ExportParameters.BitDepth = 16;

        ExportEach(model, parameters, images.Select(image => CreateProvider(image, 6, 4).Object));

        foreach ((string name, int grey) in new[] { ("light.tif", 200), ("dark.tif", 64) })
        {
            byte[] bytes = File.ReadAllBytes(Path.Combine(_folder, name));
            Assert.Equal(("TIFF", 6, 4), ReadBack(Path.Combine(_folder, name)));
            // Tag 258 holds four shorts, so its entry names where they stand.
            int directory = BitConverter.ToInt32(bytes, 4);
            // Four shorts take eight bytes, more than the 4-byte value field holds, so the entry
            // stores an offset; TiffTag would return only that offset, so the entry is found here
            // and the values are read from where it points.
            int entry = Enumerable.Range(0, BitConverter.ToUInt16(bytes, directory)).Select(i => directory + 2 + i * 12).Single(e => BitConverter.ToUInt16(bytes, e) == 258);
            int bitsPerSample = BitConverter.ToInt32(bytes, entry + 8);
            Assert.Equal(new[] { 16, 16, 16, 16 }, Enumerable.Range(0, 4).Select(i => (int)BitConverter.ToUInt16(bytes, bitsPerSample + i * 2)));
            // Tag 273 (StripOffsets) gives where the pixel data starts; with a single strip, its
            // value is that offset.
            int pixels = TiffTag(bytes, 273);
            // 8-bit grey g widens to 16 bits as g × 257, so 200 gives 51400 and 64 gives 16448,
            // with a fourth sample at 65535.
            Assert.Equal(new[] { grey * 257, grey * 257, grey * 257, 65535 }, Enumerable.Range(0, 4).Select(i => (int)BitConverter.ToUInt16(bytes, pixels + i * 2)));
        }
    }

    [Fact]
    public void MailGetsTheJpegsWrittenIntoItsTemporaryFolder()
    {
        string[] images = { WriteImage("first.ppm", 6, 4), WriteImage("second.ppm", 6, 4) };
        // As the export callback, MapiMail provides a folder under the temporary path and collects
        // the paths of the files written.
        var mail = new MapiMail();
        var model = CreateModel(exportCallback: mail);
        StartProgress(model, new CancellationTokenSource(), 2);
        // What the share menu's Email sets on the export dialog's parameters.
        var parameters = new ParametersViewModel(ExportParametersType.ExportImageToPath, 6, 4, true) { FileLocationPath = mail.Folder, SelectedFormat = FileFormats.JPEG };
        try
        {
            ExportEach(model, parameters, images.Select(image => CreateProvider(image, 6, 4).Object));

            Assert.StartsWith(Path.GetTempPath(), mail.Folder);
            Assert.Equal(new[] { Path.Combine(mail.Folder, "first.jpg"), Path.Combine(mail.Folder, "second.jpg") }, mail.FilePaths);
            // Directory.GetFiles returns files in no set order, so the listing is sorted;
            // first.jpg sorts before second.jpg, matching FilePaths.
            Assert.Equal(mail.FilePaths, Directory.GetFiles(mail.Folder).Order());
            Assert.All(mail.FilePaths, path => Assert.Equal(("JPEG", 6, 4), ReadBack(path)));
        }
        finally
        {
            // The mail folder is removed even if an assertion fails.
            Directory.Delete(mail.Folder, true);
        }
    }
}
