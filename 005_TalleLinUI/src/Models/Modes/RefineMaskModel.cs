/*
 * Runs a mask refinement brush session. StartBrush subscribes to the brush's mouse enter and leave
 * reports and opens a local brush history on the current image composer. FinishBrush undoes both.
 * While the session is open, the mask manager shows the mask when the pointer enters and hides it
 * when the pointer leaves. Calls must be paired, because each StartBrush adds another pair of
 * handlers and each FinishBrush removes only one pair.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters;

namespace TalleLin.UI.Models.Modes;

public class RefineMaskModel : BaseInstrumentModel
{
    private readonly IBrushStateReporter _brushStateReporter;
    private readonly IMaskManager _maskManager;
    private readonly IBrushHistoryManager _brushHistoryManager;
    private readonly IImageComposerStorage _imageComposerStorage;

    public override string EditId => string.Empty;

    public RefineMaskModel(
        FilterType filterType,
		IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IBrushStateReporter brushStateReporter,
		IBrushHistoryManager brushHistoryManager,
        IImageComposerStorage imageComposerStorage,
		IEventAggregator eventAggregator,
		IDescriptionInfoProvider descriptionInfoProvider, 
        IMaskManager maskManager) : base(filterType, filtersAvailabilityProvider,
        eventAggregator, descriptionInfoProvider)
    {
        _brushHistoryManager = brushHistoryManager;
        _brushStateReporter = brushStateReporter;
        _maskManager = maskManager;
        _imageComposerStorage = imageComposerStorage;
    }

    public void StartBrush()
    {
        _brushStateReporter.MouseEnter += OnBrushMouseEnter;
		_brushStateReporter.MouseLeave += OnBrushMouseLeave;
        _brushHistoryManager.StartLocalHistory(_imageComposerStorage.CurrentImageComposer, null, null);
    }

    /// <summary>
    /// Passes the discard choice to the brush history manager, which owns the local history opened
    /// by StartBrush.
    /// </summary>
    public void SetIsDiscard(bool discardChanges)
    {
        _brushHistoryManager.SetDiscardChanges(discardChanges);
    }

    public void FinishBrush()
    {
        _brushStateReporter.MouseEnter -= OnBrushMouseEnter;
		_brushStateReporter.MouseLeave -= OnBrushMouseLeave;
        // Hides the mask explicitly, because once the handlers are removed no leave report will
        // hide it if the pointer is still inside.
        OnBrushMouseLeave();
        _brushHistoryManager.FinishLocalHistory();
    }

    private void OnBrushMouseLeave()
    {
        ShowHideMask(false);
    }

    private void OnBrushMouseEnter() 
    {
        ShowHideMask(true);
    }

    public void ShowHideMask(bool isShow)
    {
        _maskManager.SetShowMask(isShow);
    }
}
