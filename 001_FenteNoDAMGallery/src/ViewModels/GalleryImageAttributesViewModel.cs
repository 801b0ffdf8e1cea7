/*
 * Holds the flag, colour label, star rating, edited state, RAW/JPG display mode and tutorial
 * status of one gallery image, copied from the image's DAM model when the view model is built, as
 * change-notifying properties for the view. User actions from the commands and the colour menu do
 * not change this state directly. They are forwarded to the mediator's attributes command manager,
 * choosing the selection-wide variant when the image is multi-selected and the single-model
 * variant otherwise. The public On…Updated and …Changed methods are how new values flow back in
 * afterwards. The colour menu is built on first access, and its check marks are resynced on each
 * colour update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.Logics.Special;
using Common.MVVM;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Prism.Commands;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Gallery.Interfaces;
using FenteNo.DAM.Infrastructure.Common;
using FenteNo.DAM.Infrastructure.Enums;
using static Common.Localizer.Helpers.TranslatorExtension;

namespace FenteNo.DAM.Gallery.ViewModels;

public class GalleryImageAttributesViewModel : ObservableItem, IDisposable
{
    /// <summary>
    /// Only Dispose sets this flag; it stops GC.SuppressFinalize from being called again on
    /// repeated Dispose calls.
    /// </summary>
    private volatile bool _disposed;

    private readonly IGalleryImageModel _galleryImageModel;
    private readonly IRawJpgPairManager _rawJpgPairManager;
    private readonly AttributesCommandManager _attributesCommandManager;

    private ImageFlagType _imageFlag;
    private int _rating;
    private ImageColorType _imageColor;
    private bool _wasEdited;
    private bool _isTutorial;
    private RawJpgPairDisplayOptions _rawJpgMode;
    private RawJpgType _rawJpgType;

    #region Constructor

    public GalleryImageAttributesViewModel(IGalleryImageModel galleryImageModel, IRawJpgPairManager rawJpgPairManager,
        IDAMCommandMediatorContainer commandMediator)
    {
        _galleryImageModel = galleryImageModel.OrThrowIfNull(nameof(galleryImageModel));
        _rawJpgPairManager = rawJpgPairManager.OrThrowIfNull(nameof(rawJpgPairManager));
        // The command manager comes from the mediator as given; every command handler below routes
        // through it.
        _attributesCommandManager = commandMediator.AttributesCommands;

        // Init writes backing fields rather than properties, so no per-property notifications fire
        // during construction.
        Init();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Upper-cased file name, or an empty string when the model has no file name.
    /// </summary>
    public string Name => _galleryImageModel.FileName?.ToUpper() ?? string.Empty;

    public bool WasEdited
    {
        get => _wasEdited;
        // Unlike ImageColor or Rating, this setter has no equality check, so assigning the same
        // value still raises PropertyChanged.
        set
        {
            _wasEdited = value;
            RaisePropertyChanged(nameof(WasEdited));
        }
    }

    public ImageColorType ImageColor
    {
        get => _imageColor;
        set
        {
            if (_imageColor != value)
            {
                _imageColor = value;
                RaisePropertyChanged(nameof(ImageColor));
            }
        }
    }

    public int Rating
    {
        get => _rating;
        set
        {
            if (_rating != value)
            {
                _rating = value;
                RaisePropertyChanged(nameof(Rating));
            }
        }
    }

    public ImageFlagType ImageFlag
    {
        get => _imageFlag;
        // Always raises PropertyChanged, even when the flag is unchanged.
        set
        {
            _imageFlag = value;
            RaisePropertyChanged(nameof(ImageFlag));
        }
    }

    public RawJpgPairDisplayOptions RawJpgMode
    {
        get => _rawJpgMode;
        set
        {
            if (_rawJpgMode != value)
            {
                _rawJpgMode = value;
                RaisePropertyChanged(nameof(RawJpgMode));
            }
        }
    }

    public bool IsTutorial
    {
        get => _isTutorial;
        set
        {
            _isTutorial = value;
            RaisePropertyChanged(nameof(IsTutorial));
        }
    }

    /// <summary>
    /// Read live from the model and not cached, so bindings only refresh when IsRAWChanged raises
    /// the notification.
    /// </summary>
    public bool IsRAW => _galleryImageModel?.DamModel?.IsRaw == true;

    public RawJpgType RawJpgType
    {
        get => _rawJpgType;
        set
        {
            if (_rawJpgType != value)
            {
                _rawJpgType = value;
                RaisePropertyChanged(nameof(RawJpgType));
            }
        }
    }

    #endregion

    #region DelegateCommands

    private DelegateCommand _rejectCommand;

    /// <summary>
    /// The command is disabled for tutorial images and for images whose path is not accessible;
    /// PickCommand uses the same predicate.
    /// </summary>
    public DelegateCommand RejectCommand => _rejectCommand ??= new DelegateCommand(RejectExecute,
        () => IsTutorial == false && _galleryImageModel?.IsPathAccessible == true);

    private DelegateCommand<int?> _starClickCommand;

    /// <summary>
    /// There is no can-execute predicate, so star clicks are not blocked for tutorial or
    /// inaccessible images.
    /// </summary>
    public DelegateCommand<int?> StarClickCommand =>
        _starClickCommand ??= new DelegateCommand<int?>(StarClickCommandExecute);

    private DelegateCommand _pickCommand;

    public DelegateCommand PickCommand => _pickCommand ??= new DelegateCommand(PickExecute,
        () => IsTutorial == false && _galleryImageModel?.IsPathAccessible == true);

    private DelegateCommand _editClickCommand;

    public DelegateCommand EditClickCommand => _editClickCommand ??= new DelegateCommand(EditClickCommandExecute);

    private DelegateCommand<ICommonMenuItem> _selectColorCommand;

    public DelegateCommand<ICommonMenuItem> SelectColorCommand =>
        _selectColorCommand ??= new DelegateCommand<ICommonMenuItem>(SelectColorExecute);

    private DelegateCommand _moveToTrashCommand;

    public DelegateCommand MoveToTrashCommand => _moveToTrashCommand ??= new DelegateCommand(MoveToTrashExecute);

    private DelegateCommand<int?> _setRatingCommand;

    public DelegateCommand<int?> SetRatingCommand => _setRatingCommand ??= new DelegateCommand<int?>(SetRatingExecute);

    #endregion

    #region ContextMenu

    private ObservableCollection<ICommonMenuItem> _colorsMenu;

    /// <summary>
    /// Built on first access; each item's check state reflects ImageColor at that moment.
    /// </summary>
    public ObservableCollection<ICommonMenuItem> ColorsMenu => _colorsMenu ??= GetColorsContextMenu();

    #endregion

    #region Functions

    private void Init()
    {
        _imageFlag = _galleryImageModel.DamModel.ImageFlag;
        _imageColor = _galleryImageModel.DamModel.ColorType;
        _rating = _galleryImageModel.DamModel.Rating;
        _wasEdited = _galleryImageModel.DamModel.GetImageWasEdited();
        _rawJpgMode = _rawJpgPairManager.RawJpgPairDisplayOption;
        _rawJpgType = _galleryImageModel.DamModel.RawJpgType;
        // Any TutorialId above zero marks a tutorial image; zero or a negative id does not.
        _isTutorial = _galleryImageModel.DamModel.TutorialId > 0;

        // IsRAW has no backing field, so it is the only notification raised here.
        RaisePropertyChanged(nameof(IsRAW));
    }

    /// <summary>
    /// Commands here never set ImageFlag themselves; the displayed flag changes only when this is
    /// called with the applied value.
    /// </summary>
    public void OnFlagUpdated(ImageFlagType imageFlag)
    {
        ImageFlag = imageFlag;
    }

    public void OnColorUpdated(ImageColorType imageColor)
    {
        ImageColor = imageColor;
        // Reading ColorsMenu builds the menu if it does not exist yet, so the check marks stay
        // correct whether or not the menu was ever opened.
        SetMenuItemsIsChecked(ColorsMenu, imageColor);
    }

    public void OnRatingUpdated(int rating)
    {
        Rating = rating;
    }

    public void IsRAWChanged() => RaisePropertyChanged(nameof(IsRAW));

    public void DamImageModelOnRawJpgTypeChanged(RawJpgType rawJpgType)
    {
        RawJpgType = rawJpgType;
    }

    public void RawJpgPairDisplayOptionChanged(RawJpgPairDisplayOptions rawJpgPairDisplayOptions)
    {
        RawJpgMode = rawJpgPairDisplayOptions;
    }

    private void SelectColorExecute(ICommonMenuItem menuItem)
    {
        // Menu items whose ItemData is not an ImageColorType are ignored.
        if (menuItem.ItemData is ImageColorType selectedColorType)
        {
            // Colour always goes through the selection-wide command, unlike flag and rating, which
            // also have a single-model path.
            _attributesCommandManager.SetColor.Execute(selectedColorType);
        }
    }

    private void MoveToTrashExecute()
    {
        _attributesCommandManager.MoveToTrash.Execute();
    }

    /// <summary>
    /// Clicking the star that equals the current rating lowers the rating by one. For example, with
    /// rating 3, clicking 3 gives 2 and clicking 4 gives 4. With rating 1, clicking 1 gives 0.
    /// </summary>
    private void StarClickCommandExecute(int? star) //clicking on a star should set rating immediately
    {
        if (star != null)
        {
            var numberStarButtonClick = star.Value;

            //if user clicked on a star with the same rating as the rating of this item, setting new rating shouldn't happen, setting a rate for [rating-1]
            if (_galleryImageModel.DamModel.Rating == numberStarButtonClick)
                numberStarButtonClick--;

            SetNewRating(numberStarButtonClick);

            // Besides the command, the rating is written straight onto this image's model, and an
            // analytics event is sent.
            _galleryImageModel.DamModel.SetRating(numberStarButtonClick);
            Analytics.Send(AnalyticsEventsEnum.DAM_SetRating);
        }
    }

    /// <summary>
    /// For a multi-selected image, the rating goes to the whole selection. Otherwise a (model,
    /// rating) tuple targets just this image.
    /// </summary>
    private void SetNewRating(int numberStarButtonClick)
    {
        if (_galleryImageModel.IsMultiSelected)
        {
            _attributesCommandManager.SetRating.Execute(numberStarButtonClick);
        }
        else
        {
            _attributesCommandManager.SetRatingWithoutSelection.Execute((_galleryImageModel.DamModel, numberStarButtonClick));
        }
    }


    /// <summary>
    /// Unlike star clicks, this path has no same-star toggle, always uses the selection-wide
    /// command and sends no analytics.
    /// </summary>
    private void SetRatingExecute(int? rating)
    {
        if (rating != null)
        {
            _attributesCommandManager.SetRating.Execute(rating.Value);
        }
    }

    private void PickExecute()
    {
        // Acts as a toggle: Flagged becomes Unmarked, and any other state, including Rejected,
        // becomes Flagged.
        var imageFlag = ImageFlag == ImageFlagType.Flagged ? ImageFlagType.Unmarked : ImageFlagType.Flagged;
        SetFlag(imageFlag);
    }

    private void RejectExecute()
    {
        // Rejected becomes Unmarked, and any other state, including Flagged, becomes Rejected.
        var imageFlag = ImageFlag == ImageFlagType.Rejected ? ImageFlagType.Unmarked : ImageFlagType.Rejected;
        SetFlag(imageFlag);
    }

    /// <summary>
    /// Both branches run synchronously, so the returned task is already completed, and callers
    /// ignore it.
    /// </summary>
    private Task SetFlag(ImageFlagType imageFlag)
    {
        if (_galleryImageModel.IsMultiSelected)
        {
            _attributesCommandManager.SetFlag.Execute(imageFlag);
        }
        else
        {
            _attributesCommandManager.SetFlagWithoutSelection.Execute((_galleryImageModel.DamModel, imageFlag));
        }

        return Task.CompletedTask;
    }

    private void EditClickCommandExecute()
    {
        _galleryImageModel.NavigateToSingleImageDevelopView();
    }

    public void OnImageStateChanged()
    {
        // Recomputed from the model each time this is called, since the edited state is not pushed
        // in as a value.
        WasEdited = _galleryImageModel.DamModel.GetImageWasEdited();
    }

    private void SetFlagCommandExecute()
    {
        if (ImageFlag == ImageFlagType.Flagged)
            SetFlag(ImageFlagType.Unmarked);
        else
            SetFlag(ImageFlagType.Flagged);
    }

    private void SetRejectCommandExecute()
    {
        if (ImageFlag == ImageFlagType.Rejected)
            SetFlag(ImageFlagType.Unmarked);
        else
            SetFlag(ImageFlagType.Rejected);
    }

    #region CreateMenuItem

    private ObservableCollection<ICommonMenuItem> GetColorsContextMenu()
    {
        // Menu order is Uncolored first and Purple last. Only Red, Green, Blue and Yellow get
        // gesture text shown next to the item.
        var menuItemNoColor = CreateColorsMenuItem(ImageColorType.Uncolored);
        var menuItemRed = CreateColorsMenuItem(ImageColorType.Red, inputGestureText: "6");
        var menuItemGreen = CreateColorsMenuItem(ImageColorType.Green, inputGestureText: "7");
        var menuItemBlue = CreateColorsMenuItem(ImageColorType.Blue, inputGestureText: "8");
        var menuItemYellow = CreateColorsMenuItem(ImageColorType.Yellow, inputGestureText: "9");
        var menuItemPurple = CreateColorsMenuItem(ImageColorType.Purple);

        return new ObservableCollection<ICommonMenuItem>
        {
            menuItemNoColor,
            menuItemRed,
            menuItemGreen,
            menuItemBlue,
            menuItemYellow,
            menuItemPurple
        };
    }

    private ICommonMenuItem CreateColorsMenuItem(ImageColorType colorType, string inputGestureText = "")
    {
        var imageSource = colorType.ConvertColorTypeToImageSource();
        // The colour type is stored as the item's data, which SelectColorExecute reads back and
        // SetMenuItemsIsChecked matches against; the caption is the translated enum name.
        var menuItem = new SelectableMenuItem(colorType, colorType.ToString().Translate(), SelectColorCommand,
            imageSource, 11, 11)
        {
            InputGestureText = inputGestureText,
            IsChecked = colorType == ImageColor
        };

        return menuItem;
    }

    /// <summary>
    /// Checks items whose ItemData equals itemData and unchecks all others. Items with null
    /// ItemData are unchecked, and a null collection is a no-op.
    /// </summary>
    private static void SetMenuItemsIsChecked(ICollection<ICommonMenuItem> items, object itemData)
    {
        if (items == null)
            return;

        foreach (var item in items)
        {
            // Boxed enum Equals compares both type and value, so an ImageColorType only matches an
            // item carrying that same colour.
            var isChecked = item.ItemData?.Equals(itemData) ?? false;
            item.IsChecked = isChecked;
        }
    }

    #endregion

    public void Dispose()
    {
        // Suppresses finalization on the first call only; no other resources are released.
        if (!_disposed) GC.SuppressFinalize(this);
        _disposed = true;
    }

    ~GalleryImageAttributesViewModel()
    {
        Dispose();
    }

    #endregion
}
