using System.Text;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.Crop.Models;
using Common.Files.Export;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models;
using FenteNo.UI.Models;
using Prism.Events;
using TalleLin.Core.Providers;
using TalleLin.UI.ViewModels.RightPanel.Instruments;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The crop tool on a 3x2 photo opened as the program opens it: its panel (aspect, Done, Esc)
/// over the crop model the program shares between the panel and the crop screen.
/// </summary>
[Collection("IOContainer")]
public class CropTests : EditorTestsBase
{
    private readonly DAMCommandMediatorContainer _commands = new();
    private CropImageModel _crop;
    private IDAMImageModel _image;

    public CropTests()
    {
        _container.RegisterInstance<INavigationManager>(NavigationManager.Instance);
        CommandMediatorContainer.Instance.RegisterMediatorContainer(_commands);
    }

    /// <summary>
    /// The photo's pixels are 10 to 60 in its red, row by row.
    /// </summary>
    public override async Task InitializeAsync()
    {
        // As the filter views' factory takes it at the start.
        _crop = _container.Resolve<CropImageModel>();
        byte[] pixels = Enumerable.Range(1, 6).SelectMany(pixel => new[] { (byte)(pixel * 10), (byte)0, (byte)0 }).ToArray();
        _image = await StartTests.OpenImageAsync(_container, _folder, [.. "P6\n3 2\n255\n"u8, .. pixels]);
    }


    private IntSize CurrentSize => _container.Resolve<IRenderManager>().ImageStorage.ImageInfo.CurrentImageSize;

    /// <summary>
    /// The crop tab's panel, as the filter views' factory makes it, opened (its view finishes
    /// the expansion).
    /// </summary>
    private async Task<L5CropInstrumentViewModel> OpenPanelAsync()
    {
        var panel = new L5CropInstrumentViewModel(_crop, "Crop", _container.Resolve<IInstrumentCollapser>(), _container.Resolve<IEventAggregator>(),
            SmallPartsTests.Fake<IHintExecutor>.Create().Object, NavigationManager.Instance, _container.Resolve<ICommonSettings>(),
            _container.Resolve<IFeaturesDiscoverabilityHelper>());
        Task expanded = panel.ExpandAsync();
        panel.ExpandFinishedCommand.Execute();
        await expanded;
        return panel;
    }

    /// <summary>
    /// As the panel's aspect list asks for a fixed aspect (its command opens WPF's custom aspect
    /// dialog where asked, which these tests cannot load).
    /// </summary>
    private void ChooseAspect(CropModeEnum aspect) => _crop.RaiseCropModeChangingEvent(new CropMode(aspect, double.NaN, double.NaN));

    /// <summary>
    /// Waits for the image's edit state, which the editor keeps in the background, to hold a crop.
    /// </summary>
    private async Task CropKeptAsync()
    {
        for (int wait = 0; wait < 500 && _image.IsOriginalState; wait++)
        {
            await Task.Delay(20);
        }

        Assert.False(_image.IsOriginalState);
    }

    private static async Task DoneAsync(L5CropInstrumentViewModel panel, Action key)
    {
        key();
        panel.CollapseFinishedCommand.Execute();
        for (int wait = 0; wait < 200 && !panel.IsCollapsedWithAnimationCompleted; wait++)
        {
            await Task.Delay(10);
        }
    }

    [Fact]
    public async Task ASquareCropAppliedWithEnterIsExportedAndUndone()
    {
        L5CropInstrumentViewModel panel = await OpenPanelAsync();
        ChooseAspect(CropModeEnum.Square);
        Assert.Equal((3, 2), (CurrentSize.Width, CurrentSize.Height));

        await DoneAsync(panel, () => _commands.ModesCommands.ApplyCrop.Execute());

        Assert.Equal((2, 2), (CurrentSize.Width, CurrentSize.Height));
        // Exported from the gallery, once the crop is kept with the image: the crop's own pixels,
        // the left two columns.
        await CropKeptAsync();
        using var composer = _container.Resolve<FenteNo.DAM.Core.Interfaces.IImageComposerCreator>().CreateComposerForGalleryImage(_image);
        var model = _container.Resolve<ExportDialogModel>();
        typeof(ExportDialogModel).GetField("_cancellationTokenSource", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.SetValue(model, new CancellationTokenSource());
        var provider = new ImageExportInformationProvider(_image);
        var parameters = new ExportParameters { ExportFilePath = Path.Combine(_folder, "crop.png"), FileFormat = FileFormats.PNG, Width = 3, Height = 2 };
        composer.ExportRequested += info => model.ExportImage(info, provider, parameters, false, false);
        composer.GenerateDataForExport(new IntSize(provider.OriginalImageWidth, provider.OriginalImageHeight), false);
        (int width, int height, byte[] rgba) = FlipRotateTests.ReadPng(parameters.ExportFilePath);
        Assert.Equal((2, 2), (width, height));
        Assert.Equal(new byte[] { 10, 20, 40, 50 }, rgba.Where((_, i) => i % 4 == 0));

        Assert.True(await ((ImageOperationManager)_container.Resolve<IImageOperationManager>()).UndoAsync());
        Assert.Equal((3, 2), (CurrentSize.Width, CurrentSize.Height));
    }

    [Fact]
    public async Task EscLeavesTheImageUncroppedAndAnAppliedCropIsKeptWhenTheImageOpensAgainUntilReset()
    {
        L5CropInstrumentViewModel panel = await OpenPanelAsync();
        ChooseAspect(CropModeEnum.SixteenToNine);
        await DoneAsync(panel, () => _commands.ModesCommands.DiscardCrop.Execute());
        Assert.Equal((3, 2), (CurrentSize.Width, CurrentSize.Height));
        Assert.False(_crop.IsCropChanged());

        panel = await OpenPanelAsync();
        ChooseAspect(CropModeEnum.Square);
        await DoneAsync(panel, () => _commands.ModesCommands.ApplyCrop.Execute());
        await CropKeptAsync();
        await _container.Resolve<IImageComposerStorage>().CancelCurrentComposerAsync();
        await _container.Resolve<DAMLoader>().OpenCurrentImageAsync();
        Assert.Equal((2, 2), (CurrentSize.Width, CurrentSize.Height));

        // The panel's reset gives the uncropped image back.
        panel.DeleteCommand.Execute();
        Assert.Equal((3, 2), (CurrentSize.Width, CurrentSize.Height));
    }
}
