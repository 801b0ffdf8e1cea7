/*
 * Shared view model for one maskable object in the right panel. When its Command runs checked, it
 * adds the object's mask to the current image composer; when unchecked, it takes the mask away.
 * IsChecked then mirrors the choice. Removal is also recorded with the brush history manager under
 * the masking type the subclass passes in. Adding goes through the virtual AddObjectMask, so
 * subclasses can extend it. Every command run, checked or not, marks the current layer as having a
 * mask and raises the filter mask changed notification.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Logics.Loggers;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace TalleLin.UI.Models.RightPanel;

public abstract class BaseMaskObjectViewModel : ObservableItem
{
    private const string MaskName = "AIMask";
    private readonly MaskingType _maskingType;
    private readonly IImageComposerStorage _composerStorage;
    private readonly ICurrentInstrumentStorage _instrumentStorage;
    private readonly IUIController _uiController;
    private readonly IBrushHistoryManager _brushHistoryManager;

    public AIMaskingObject MaskingObject { get; }
    public string Content { get; }

    private DelegateCommand<bool?>? _maskCommand;
    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public DelegateCommand<bool?> Command => _maskCommand ??= new DelegateCommand<bool?>(MaskCommandExecute);

    private bool _isChecked;
    public bool IsChecked
    {
        get { return _isChecked; }
        set { SetProperty(ref _isChecked, value); }
    }

    public BaseMaskObjectViewModel(MaskingType type, IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage, IUIController uiController, IBrushHistoryManager brushHistoryManager, 
        AIMaskingObject maskingObject)
    {
        _maskingType = type;
        _composerStorage = composerStorage;
        _instrumentStorage = instrumentStorage;
        _uiController = uiController;
        _brushHistoryManager = brushHistoryManager;
        MaskingObject = maskingObject;
        // The masking object's description run through the localizer, computed once at
        // construction.
        Content = MaskingObject.GetDescription().Translate();
    }

    protected virtual void AddObjectMask()
    {
        _composerStorage.CurrentImageComposer?.AddObjectMask(MaskingObject);
    }

    private void TakeAwayObjectMask()
    {
        _composerStorage.CurrentImageComposer?.TakeAwayObjectMask(MaskingObject);
        _brushHistoryManager.AddRemoveMaskingObjectOperation(_maskingType, MaskingObject);
    }

    private void MaskCommandExecute(bool? isChecked)
    {
        // A null argument skips logging, adding, removing and the IsChecked update, but the layer
        // flag and notification below still run.
        if (isChecked != null)
        {
            WriteLog();
            if (isChecked.Value == true)
            {
                AddObjectMask();
            }
            else
            {
                TakeAwayObjectMask();
            }

            IsChecked = isChecked.Value;
        }
        
        _composerStorage.CurrentImageComposer?.CurrentLayer?.SetHasMask(true);
        _uiController.RaiseFilterMaskChanged();
    }

    private void WriteLog()
    {
        LoggersFactory
            .CreatePerformanceLogger()?
            .WriteEffectLog(MaskName, MaskingObject.ToString());
    }
}
