/*
 * Builds one curve editor per incoming data model and selects the first one. The histogram image
 * is refreshed on two paths: a change of selection, and the manager's HistogramGeneratorChanged
 * event. Both paths go through SetHistogram, which creates the image once and afterwards updates
 * that same image for the selected curve's channel. The mouse-down command disables high
 * resolution on the current image composer, and the mouse-up command enables it again. The display
 * width, display height and line thickness are fixed values handed to every curve and also exposed
 * for binding the clip rectangle and the diagonal.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Images;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Localizer.Helpers;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels.Base;
using Prism.Commands;
using System.Windows.Media;
using System.Windows;

namespace FenteNo.Filters.ViewModels;

public class CurvesViewModel : BaseFilterItem
{
    /// <summary>
    /// GetColor picks these colours by parameter name; "RGB" and any unknown name both get
    /// _colorWhite.
    /// </summary>
    private readonly Color _colorWhite = (Color)ColorConverter.ConvertFromString("#C2C2C2");
    private readonly Color _colorRed = (Color)ColorConverter.ConvertFromString("#F01933");
    private readonly Color _colorGreen = (Color)ColorConverter.ConvertFromString("#65F962");
    private readonly Color _colorBlue = (Color)ColorConverter.ConvertFromString("#1242EC");
    private readonly IHistogramManager _histogramManager;
    private readonly IImageComposerStorage _composerStorage;
        
    /// <summary>
    /// The clip rectangle, the diagonal and every CurveDataViewModel all read this size, so
    /// changing it rescales them together.
    /// </summary>
    private const double CurvesDisplayWidth = 232;
    private const double CurvesDisplayHeight = 212;
    private const double CurveLineThickness = 0.5;
        
    private CurveDataViewModel _selectedCurve;
    private IImageControl _histogramImage;
    private ObservableCollection<CurveDataViewModel> _curves;
    private DelegateCommand _mouseDownCommand;
    private DelegateCommand _mouseUpCommand;
    private DelegateCommand _setDefaultValueCommand;

    public CurvesViewModel
    (
        IHistogramManager histogramManager, 
        IEnumerable<OptionalDataModel<List<float>>> dataModels, 
        IImageComposerStorage composerStorage 
        )
    {
        _histogramManager = histogramManager;
        _composerStorage = composerStorage;
        // Each data model's ParamName sets both its curve colour and its histogram channel; the
        // ObservableCollection constructor below enumerates this lazy query once.
        var curves = dataModels.Select(CurveDataViewModel);
        Curves = new(curves);
        // The setter ignores null, so an empty dataModels leaves SelectedCurve null. Otherwise
        // setting it runs SetHistogram with the manager's current generator.
        SelectedCurve = Curves.FirstOrDefault();
        // Later generator replacements rebuild or update the histogram for whichever curve is
        // selected at that moment.
        histogramManager.HistogramGeneratorChanged += OnHistogramImagesChanged;
    }

    /// <summary>
    /// A new rounded geometry (corner radius 6) sized to the display area is returned on every
    /// read.
    /// </summary>
    public RectangleGeometry Rect =>
        new(new Rect{X=0, Y = 0, Width = DisplayWidth, Height = DisplayHeight}, 6, 6);

    public double DisplayWidth => CurvesDisplayWidth;
        
    public double DisplayHeight => CurvesDisplayHeight;

    /// <summary>
    /// With y growing downward, the diagonal runs from bottom-left (0, 212) to top-right (232, 0)
    /// and marks the identity line.
    /// </summary>
    public Point DiagonalStartPoint => new(0, DisplayHeight);

    public Point DiagonalEndPoint => new(DisplayWidth, 0);

    public double LineThickness => CurveLineThickness;
        
    public CurveDataViewModel SelectedCurve
    {
        get => _selectedCurve;
        set
        {
            // Choosing the same curve again, or null, does nothing, so once a curve is selected
            // the selection can never return to null.
            if (_selectedCurve == value || value == null) 
                return;
            _selectedCurve = value;
            SetHistogram(_histogramManager.HistogramGenerator);
            RaisePropertyChanged();
        }
    }
    public ObservableCollection<CurveDataViewModel> Curves
    {
        get => _curves;
        set => SetProperty(ref _curves, value);
    }

    public IImageControl HistogramImage
    {
        get => _histogramImage;
        set => SetProperty(ref _histogramImage, value);
    }

    /// <summary>
    /// Each command is created on first access and cached, so bindings always get the same
    /// instance.
    /// </summary>
    public DelegateCommand MouseDownCommand => _mouseDownCommand ??= new(OnMouseDown);

    public DelegateCommand MouseUpCommand => _mouseUpCommand ??= new(OnMouseUp);

    public DelegateCommand SetDefaultValueCommand => _setDefaultValueCommand ??= new(SetDefaultValueCommandExecute);

    private void OnMouseUp()
    {
        _composerStorage.CurrentImageComposer?.EnableHighResolution();
    }

    private void OnMouseDown()
    {
        _composerStorage.CurrentImageComposer?.DisableHighResolution();
    }

    private void OnHistogramImagesChanged(IHistogramGenerator histogramGenerator)
    {
        SetHistogram(histogramGenerator);
    }

    /// <summary>
    /// With no generator or no selected curve, the image is cleared. The first call after that
    /// creates a new image, and later calls update the existing instance. For example, switching
    /// from R to G with an image present calls UpdateHistogram(image, Green).
    /// </summary>
    private void SetHistogram(IHistogramGenerator histogramGenerator)
    {
        if (histogramGenerator == null || SelectedCurve == null) 
        {
            HistogramImage = null;
            return;
        };
        
        if (HistogramImage == null)
        {
            HistogramImage = histogramGenerator.CreateCurvesHistogram(SelectedCurve.HistogramType);
            return;
        }
        histogramGenerator.UpdateHistogram(HistogramImage, SelectedCurve.HistogramType);
    }

    /// <summary>
    /// Factory used by the constructor's Select; it passes the shared display size and line
    /// thickness to every curve.
    /// </summary>
    CurveDataViewModel CurveDataViewModel(OptionalDataModel<List<float>> x) =>
        new CurveDataViewModel
        (
            x,
            GetColor(x.ParamName),
            GetHistogramType(x.ParamName),
            DisplayWidth,
            DisplayHeight,
            CurveLineThickness
        );

    /// <summary>
    /// Resets only the currently selected curve to its default values.
    /// </summary>
    private void SetDefaultValueCommandExecute()
    {
        SelectedCurve.SetDefaultValues();
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so "rgb" falls through to the default white.
    /// </summary>
    private Color GetColor(string paramName)
    {
        return paramName switch
        {
            "RGB" => _colorWhite,
            "G" => _colorGreen,
            "R" => _colorRed,
            "B" => _colorBlue,
            _ => _colorWhite
        };
    }

    /// <summary>
    /// Any unmatched name falls back to the combined RGB histogram, just like "RGB".
    /// </summary>
    private static HistogramEnum GetHistogramType(string paramName)
    {
        return paramName switch
        {
            "RGB" => HistogramEnum.RGB,
            "G" => HistogramEnum.Green,
            "R" => HistogramEnum.Red,
            "B" => HistogramEnum.Blue,
            _ => HistogramEnum.RGB
        };
    }
}
