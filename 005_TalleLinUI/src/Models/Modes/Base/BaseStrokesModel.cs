using Common.Core.Interfaces;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using CyraTo;

namespace TalleLin.UI.Models.Modes.Base;

/// <summary>
/// Base for brush-driven instruments: holds brush settings and the edits manager that receives edit
/// models, and implements navigation hooks as no-ops for subclasses to extend.
/// </summary>
public abstract class BaseStrokesModel : BaseInstrumentModel, INavigateAwareAsync
{
    #region Protected properties

    /// <summary> Gets or sets the settings about current brush settings.  </summary>
    protected BrushSettingWrapper CurrentBrushSettings { get; private set; }

    /// <summary> Gets or sets the value indicating if the brush was applied. </summary>
    protected bool IsApplied { get; set; }

    /// <summary> Gets or sets the instance of the edits manager command. </summary>
    protected IEditsManager CurrentEditsManager { get; private set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseStrokesModel"/> class.
    /// </summary>
    /// <param name="filterType">the type of the instrument.</param>
    /// <param name="filtersAvailabilityProvider">The filter availability provider.</param>
    /// <param name="eventAggregator">The event aggregator.</param>
    /// <param name="descriptionInfoProvider">The description info provider.</param>
    protected BaseStrokesModel(FilterType filterType, IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator, IDescriptionInfoProvider descriptionInfoProvider)
        : base(filterType, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
    }

    #endregion

    #region INavigateAwareAsync implemntation

    /// <inheritdoc/>
    public virtual Task OnNavigateToAsync()
    {
        return Task.CompletedTask;
    }

    /// <inheritdoc/>
    public virtual Task OnNavigateFromAsync()
    {
        return Task.CompletedTask;
    }

    #endregion

    #region Public methods

    /// <summary>
    /// Sets the edit manager for the model.
    /// </summary>
    /// <param name="editsManager">The edit commands manager.</param>
    public void SetEditManager(IEditsManager editsManager)
    {
        // Must be called before SetEditModel, which uses CurrentEditsManager without a null check.
        CurrentEditsManager = editsManager;
    }

    /// <summary>
    /// Sets the brush settings.
    /// </summary>
    public virtual void SetBrushSettings(BrushSettingWrapper brushSetting)
    {
        // Stored as given; subclasses may substitute defaults for null before calling this.
        CurrentBrushSettings = brushSetting;
    }

    /// <summary>
    /// Sets the edit model.
    /// </summary>
    /// <param name="editModel">The edit model.</param>
    public override void SetEditModel(IEditModel editModel, ILayerModel layerModel)
    {
        // Throws if SetEditManager has not been called yet.
        CurrentEditsManager.SetEditModel(editModel, layerModel);
    }

    #endregion
}
