/*
 * Backs three gallery preview size toggles. Each command asks PreferredItemHeightManager to zoom
 * to its size and sends an analytics event with the size name. The commands never set the checked
 * flags themselves. Instead, the flags are recomputed from the DAM settings' selected height in
 * the constructor and whenever the manager raises PreferredHeightChanged.
 */
using Common.Infrastructure.Logics.Special;
using Common.MVVM;
using Common.Web.Helpers;
using Prism.Commands;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Settings;

namespace FenteNo.UI.ViewModels.BottomPanel;

public class GallerySettingsViewModel : ObservableItem
{
    private readonly IDAMSettings _damSettings;
    private readonly PreferredItemHeightManager _preferredItemHeightManager;
    private bool _isSmallButtonChecked;
    private bool _isMediumButtonChecked;
    private bool _isLargeButtonChecked;

    private DelegateCommand _smallButtonCommand;
    private DelegateCommand _mediumButtonCommand;
    private DelegateCommand _largeButtonCommand;

    public bool IsSmallButtonChecked
    {
        get => _isSmallButtonChecked;
        set => SetProperty(ref _isSmallButtonChecked, value);
    }
    public bool IsMediumButtonChecked
    {
        get => _isMediumButtonChecked;
        set => SetProperty(ref _isMediumButtonChecked, value);
    }
    public bool IsLargeButtonChecked
    {
        get => _isLargeButtonChecked;
        set => SetProperty(ref _isLargeButtonChecked, value);
    }

    /// <summary>
    /// Each command is created on first access and then reused, so bindings always get the same
    /// instance.
    /// </summary>
    public DelegateCommand SmallButtonCommand => _smallButtonCommand ??= new DelegateCommand(SmallButtonCommandExecute);
    public DelegateCommand MediumButtonCommand => _mediumButtonCommand ??= new DelegateCommand(MediumButtonCommandExecute);
    public DelegateCommand LargeButtonCommand => _largeButtonCommand ??= new DelegateCommand(LargeButtonCommandExecute);

    public GallerySettingsViewModel(PreferredItemHeightManager preferredItemHeightManager,IDAMSettings damSettings)
    {
        _damSettings = damSettings;
        _preferredItemHeightManager = preferredItemHeightManager;
        // Subscribing before the first UpdateButtons call means a change raised after construction
        // is not missed.
        _preferredItemHeightManager.PreferredHeightChanged += UpdateButtons;
        // This sets the initial state, since the event only covers later changes.
        UpdateButtons();
    }

    private void SmallButtonCommandExecute()
    {
        _preferredItemHeightManager.Zoom(PreferredItemHeightEnum.Small);
        // The analytics value is the enum name, for example "Small".
        Analytics.Send(AnalyticsEventsEnum.ChangeGalleryPreviewSize, PreferredItemHeightEnum.Small.ToString());
    }

    private void MediumButtonCommandExecute()
    {
        _preferredItemHeightManager.Zoom(PreferredItemHeightEnum.Medium);
        Analytics.Send(AnalyticsEventsEnum.ChangeGalleryPreviewSize, PreferredItemHeightEnum.Medium.ToString());
    }
    private void LargeButtonCommandExecute()
    {
        _preferredItemHeightManager.Zoom(PreferredItemHeightEnum.Large);
        Analytics.Send(AnalyticsEventsEnum.ChangeGalleryPreviewSize, PreferredItemHeightEnum.Large.ToString());
    }
    /// <summary>
    /// All three flags compare against the same settings value, so at most one is true. A value
    /// outside Small, Medium and Large leaves all three unchecked.
    /// </summary>
    private void UpdateButtons()
    {
        IsSmallButtonChecked = _damSettings.SelectedGalleryItemHeight == PreferredItemHeightEnum.Small;
        IsLargeButtonChecked = _damSettings.SelectedGalleryItemHeight == PreferredItemHeightEnum.Large;
        IsMediumButtonChecked = _damSettings.SelectedGalleryItemHeight == PreferredItemHeightEnum.Medium;
    }
}
