/*
 * Backs one row of a layers list: it holds the row's display name, preview and order, and turns
 * row gestures into calls on the layer manipulator, the current image composer, the mask navigator
 * and the undo history. Hovering a non-base row shows that layer's mask and leaving hides it, and
 * selecting the row first hides a mask that is still shown. Show/hide, fill, clear and invert are
 * recorded as redo/undo delegate pairs, and fill and clear snapshot the layer state first so that
 * undo can restore it. The context menu is built on first access, and only for rows backed by a
 * layer model. Renaming waits on a TaskCompletionSource that the editable name box completes or
 * cancels.
 */
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.Commands;
using Common.UI;
using Common.UI.DataModels;
using Common.UI.DataModels.Abstract;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Helpers;
using Prism.Commands;
using TalleLin.Core.Layers;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Common.Infrastructure.Enums;

namespace TalleLin.UI.ViewModels.LeftPanel.Layers;

/// <summary>
/// A row may have no layer model at all (see the second constructor), so most members check the
/// model for null before using it.
/// </summary>
public class LayerViewModel : ObservableItem
{
    /// <summary>
    /// Null for rows built by the second constructor. IsBaseLayer, IsEnabled and the context menu
    /// each fall back to a fixed value when it is null.
    /// </summary>
    private readonly Common.Infrastructure.ImageProcessing.Layers.ILayerModel _layerModel;
    /// <summary>
    /// Each change recorded here passes a redo delegate, an undo delegate and a history label. Show
    /// and hide pass null as the label.
    /// </summary>
    private readonly IImageOperationManager _historyService;
    private readonly ILayerManipulator _layerManipulator;
    private readonly IImageComposerStorage _composerStorage;
    private readonly IInstrumentCollapser _instrumentCollapser;
    private readonly AsyncCommand _duplicateLayerCommand;
    /// <summary>
    /// Set only by the first constructor, so it stays null for a row without a layer model.
    /// </summary>
    private readonly IMaskNavigator _maskNavigator;

    /// <summary>
    /// Translated once per instance and used as the display name of the base row in both public
    /// constructors.
    /// </summary>
    private readonly string _baseLayerName = TranslatorExtension.Translate("Full Image");
    private ObservableCollection<ICommonMenuItem> _contextMenuItems;

    private DelegateCommand _showHideLayerCommand;
    private DelegateCommand _mouseEnterCommand;
    private DelegateCommand _mouseLeaveCommand;
    private DelegateCommand _contextMenuOpenCommand;
    private DelegateCommand<EditableTextChangedEventArgs> _nameChangedCommand;
    private DelegateCommand<MouseButtonEventArgs> _onDoubleClickRenameLayerCommand;
    
    /// <summary>
    /// The rename in progress. GetNewNameAsync creates it, SetName completes it with trimmed text,
    /// and it is cancelled when editing ends without Done or when a new rename starts.
    /// </summary>
    private TaskCompletionSource<string> _renameTaskCompletionSource;

    private BitmapSource _preview;
    private int _order;
    private bool _isNameEditing;
    /// <summary>
    /// True after a mouse enter on a non-base row and false again after the leave, so it tracks
    /// whether ShowMask is in effect. SetCurrentLayer reads it to hide the mask before switching.
    /// </summary>
    private bool _isMaskShowed;
    private string _name;

    public string Id => _layerModel?.Id;

    public bool IsBaseLayer => _layerModel?.IsBaseLayer ?? false;

    /// <summary>
    /// A row without a model counts as enabled, so it never appears hidden.
    /// </summary>
    public bool IsEnabled => _layerModel == null || _layerModel.IsEnabled;

    /// <summary>
    /// Each command is created on first access and then cached in its backing field.
    /// </summary>
    public ICommand MouseEnterCommand => _mouseEnterCommand
        ?? (_mouseEnterCommand = new DelegateCommand(MouseEnterCommandExecute));

    public ICommand MouseLeaveCommand => _mouseLeaveCommand
        ?? (_mouseLeaveCommand = new DelegateCommand(MouseLeaveCommandExecute));
    
    public ICommand ShowHideLayerCommand => _showHideLayerCommand
        ?? (_showHideLayerCommand = new DelegateCommand(ShowHideLayerCommandExecute));

    public ICommand NameChangedCommand => _nameChangedCommand
        ?? (_nameChangedCommand = new DelegateCommand<EditableTextChangedEventArgs>(NameChangedCommandExecute));

    public DelegateCommand<MouseButtonEventArgs> OnDoubleClickRenameLayerCommand => _onDoubleClickRenameLayerCommand
        ?? (_onDoubleClickRenameLayerCommand = new DelegateCommand<MouseButtonEventArgs>(DoubleClickRenameCommandExecute));

    public DelegateCommand ContextMenuOpenCommand => _contextMenuOpenCommand
        ?? (_contextMenuOpenCommand = new DelegateCommand(ContextMenuOpenCommandExecute));

    /// <summary>
    /// Rows without a layer model get an empty menu, so none of the layer actions below can be
    /// reached from it. The collection is built once and reused on every later read.
    /// </summary>
    public ObservableCollection<ICommonMenuItem> ContextMenuItems => _contextMenuItems
        ?? (_contextMenuItems = _layerModel != null
            ? GetContextMenuItems()
            : new ObservableCollection<ICommonMenuItem>());

    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public BitmapSource Preview
    {
        get => _preview;
        set => SetProperty(ref _preview, value);
    }

    public int Order
    {
        get => _order;
        set => SetProperty(ref _order, value);
    }

    public bool IsNameEditing
    {
        get => _isNameEditing;
        set => SetProperty(ref _isNameEditing, value);
    }
    
    /// <summary>
    /// Builds a row for an existing layer. Order starts at -1 and is written to the field directly,
    /// so no change notification is raised for that initial value.
    /// </summary>
    public LayerViewModel(
        BitmapSource preview,
        ILayerModel layerModel,
        IImageOperationManager historyService,
        ILayerManipulator layerManipulator,
        IImageComposerStorage composerStorage,
        IInstrumentCollapser instrumentCollapser,
        IMaskNavigator maskNavigator)
        : this(historyService, layerManipulator, composerStorage, instrumentCollapser)
    {
        _layerModel = layerModel;
        // The base layer takes the preview passed in. Other layers use the model's preview (the
        // engine's layers; the interface carries no WPF image) and
        // keep following it through PreviewChanged.
        Preview = layerModel.IsBaseLayer
            ? preview
            : (_layerModel as LayerModel)?.Preview;
        
        // The base layer shows the translated fixed name instead of the model's own name.
        Name = _layerModel.IsBaseLayer
            ? _baseLayerName
            : _layerModel.Name;

        _order = -1;
        // Keeps Preview in step with the model through OnPreviewChanged, for base and non-base
        // models alike.
        _layerModel.PreviewChanged += OnPreviewChanged;
        _duplicateLayerCommand = new AsyncCommand(DuplicateLayerExecuteAsync);
        _maskNavigator = maskNavigator;
    }

    /// <summary>
    /// Builds a row with no layer model, named as the full image, with order 0 and no mask
    /// navigator. IsBaseLayer is false for this row because that property falls back to false.
    /// </summary>
    public LayerViewModel(
        BitmapSource preview,
        IImageOperationManager historyService,
        ILayerManipulator layerManipulator,
        IImageComposerStorage composerStorage,
        IInstrumentCollapser instrumentCollapser)
        : this(historyService, layerManipulator, composerStorage, instrumentCollapser)
    {
        Name = _baseLayerName;
        Preview = preview;
        _order = 0;
    }

    /// <summary>
    /// Shared by both public constructors to store the four services that every row needs.
    /// </summary>
    private LayerViewModel(
        IImageOperationManager historyService,
        ILayerManipulator layerManipulator,
        IImageComposerStorage composerStorage,
        IInstrumentCollapser instrumentCollapser)
    {
        _historyService = historyService;
        _layerManipulator = layerManipulator;
        _composerStorage = composerStorage;
        _instrumentCollapser = instrumentCollapser;
    }

    /// <summary>
    /// Makes this layer current in the active composer. A mask left shown by hovering is hidden
    /// first, through the same path as a mouse leave, so the overlay does not stay on. Nothing
    /// happens for a model-less row, or when no composer is current.
    /// </summary>
    public void SetCurrentLayer()
    {
        if (_layerModel != null)
        {
            if (_isMaskShowed)
            {
                MouseLeaveCommandExecute();
            }

            _composerStorage.CurrentImageComposer?.SetCurrentLayer(_layerModel);
        }
    }

    /// <summary>
    /// Sets the preview directly. A later PreviewChanged from the model replaces it with the
    /// model's preview.
    /// </summary>
    public void SetPreview(BitmapSource preview) =>
        Preview = preview;

    /// <summary>
    /// The enabled state lives in the model, so callers invoke this after it changes to refresh
    /// bindings on IsEnabled.
    /// </summary>
    internal void UpdateIsEnabled() =>
        RaisePropertyChanged(nameof(IsEnabled));

    /// <summary>
    /// Toggles visibility according to the model's current state. The change itself goes through
    /// the history, so it can be undone.
    /// </summary>
    private void ShowHideLayerCommandExecute()
    {
        if (_layerModel != null)
        {
            if (_layerModel.IsEnabled)
            {
                DisableLayerExecute();
            }
            else
            {
                EnableLayerExecute();
            }
        }
    }

    /// <summary>
    /// Only non-base layers have a mask to preview, so hovering over the base row does nothing.
    /// </summary>
    private void MouseEnterCommandExecute()
    {
        if (_layerModel?.IsBaseLayer == false)
        {
            _isMaskShowed = true;
            _layerManipulator.ShowMask(_layerModel.Id);
        }
    }

    private void MouseLeaveCommandExecute()
    {
        if (_layerModel?.IsBaseLayer == false)
        {
            _isMaskShowed = false;
            _layerManipulator.HideMask(_layerModel.Id);
        }
    }

    /// <summary>
    /// Passes the row's Name along with the id. Name is read when the delegate runs, not when it is
    /// recorded, so a rename made before an undo is reflected in that undo.
    /// </summary>
    private void DisableLayer(string layerId) =>
        _composerStorage.CurrentImageComposer?.DisableLayer(layerId, Name);

    private void EnableLayer(string layerId) =>
        _composerStorage.CurrentImageComposer?.EnabledLayer(layerId, Name);

    /// <summary>
    /// Redo disables and undo re-enables. Both delegates are synchronous and return a completed
    /// task to fit the Func&lt;Task&gt; shape that the history expects.
    /// </summary>
    private void DisableLayerExecute()
    {
        string layerId = _layerModel.Id;
                              
        Func<Task> redoAction = () =>
        {
            DisableLayer(layerId);
            return Task.CompletedTask;
        };

        Func<Task> undoAction = () =>
        {
            EnableLayer(layerId);
            return Task.CompletedTask;
        };

        // Nothing here disables the layer directly, so the change takes effect only through this
        // history call.
        _historyService.RecordAction(redoAction, undoAction, null);
    }

    /// <summary>
    /// Mirror of DisableLayerExecute with the two delegates swapped.
    /// </summary>
    private void EnableLayerExecute()
    {
        string layerId = _layerModel?.Id;

        Func<Task> redoAction = () =>
        {
            EnableLayer(layerId);
            return Task.CompletedTask;
        };

        Func<Task> undoAction = () =>
        {
            DisableLayer(layerId);
            return Task.CompletedTask;
        };

        _historyService.RecordAction(redoAction, undoAction, null);
    }

    /// <summary>
    /// Goes straight to the manipulator with the layer's display name; no history entry is recorded
    /// here.
    /// </summary>
    private void RemoveLayerExecute()
    {
        if (_layerModel != null)
        {
            _layerManipulator.RemoveLayer(_layerModel.Id, Name);
        }
    }

    /// <summary>
    /// Snapshots the layer before recording. StoreAdjustmentLayerState returns an id that the undo
    /// delegate hands back to RestoreAdjustmentLayerState. Undo looks the layer up by id in
    /// whichever composer is current at undo time, and does nothing if the layer is gone.
    /// </summary>
    private void FillLayerExecute()
    {
        string layerId = _layerModel?.Id;
        string stateId = _layerModel?.StoreAdjustmentLayerState();

        Func<Task> redoAction = () =>
        {
            _layerManipulator.FillLayer(layerId);
            return Task.CompletedTask;
        };

        Func<Task> undoAction = () =>
        {
            ILayerModel layer = _composerStorage.CurrentImageComposer?.GetLayerById(layerId);
            if (layer != null)
            {
                layer.RestoreAdjustmentLayerState(stateId);
            }
            return Task.CompletedTask;
        };

        // The history label comes from GetHistoryActionName and includes the layer's name.
        _historyService.RecordAction(redoAction, undoAction, GetHistoryActionName());
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Fill");
    }

    /// <summary>
    /// Uses the same snapshot-and-restore undo as fill, but the redo clears the layer instead of
    /// filling it.
    /// </summary>
    private void ClearLayerExecute()
    {
        string layerId = _layerModel?.Id;
        string stateId = _layerModel?.StoreAdjustmentLayerState();

        Func<Task> redoAction = () =>
        {
            _layerManipulator.ClearLayer(_layerModel.Id);
            return Task.CompletedTask;
        };

        Func<Task> undoAction = () =>
        {
            ILayerModel layer = _composerStorage.CurrentImageComposer?.GetLayerById(layerId);
            if (layer != null)
            {
                layer.RestoreAdjustmentLayerState(stateId);
            }
            return Task.CompletedTask;
        };

        _historyService.RecordAction(redoAction, undoAction, GetHistoryActionName());
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Clear");
    }

    /// <summary>
    /// Inverting twice gives back the original, so the same delegate serves as both redo and undo
    /// and no snapshot is needed.
    /// </summary>
    public void InvertLayerExecute()
    {
        if (_layerModel != null)
        {
            string layerId = _layerModel.Id;
            
            Func<Task> invertAction = () =>
            {
                _layerManipulator.InvertLayer(layerId);
                return Task.CompletedTask;
            };
            _historyService.RecordAction(invertAction, invertAction, GetHistoryActionName());
            Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Invert");
        }
    }

    /// <summary>
    /// Passes false for a plain copy; the Duplicate &amp; Invert entry below passes true. Neither
    /// records a history entry here.
    /// </summary>
    private void DuplicateLayerExecute()
    {
        if (_layerModel != null)
        {
            _layerManipulator.DuplicateAdjustmentLayer(_layerModel.Id, false);
            Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Duplicate");
        }
    }

    private void DuplicateInvertLayerExecute()
    {
        if (_layerModel != null)
        {
            _layerManipulator.DuplicateAdjustmentLayer(_layerModel.Id, true);
            Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Duplicate & Invert");
        }
    }

    /// <summary>
    /// Collapses the last expanded instrument before duplicating. ConfigureAwait(true) resumes on
    /// the captured context, so the manipulator call runs where the command started.
    /// </summary>
    private async Task DuplicateLayerExecuteAsync()
    {
        await _instrumentCollapser.CollapseLastExpandedAsync(null).ConfigureAwait(true);
        _layerManipulator.DublicateLayer(_layerModel.Id, Name);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Duplicate");
    }

    /// <summary>
    /// Joins the translated word for Modify with the translated layer name. With no model or no
    /// name, the null operand adds nothing, which leaves a trailing space.
    /// </summary>
    private string GetHistoryActionName() =>
        TranslatorExtension.Translate("Modify") + " " + (_layerModel?.Name is string layerName ? TranslatorExtension.Translate(layerName) : null);

    /// <summary>
    /// Every entry gets a 16×16 icon. A null action leaves the entry without a command, as with the
    /// Add and Subtract entries, which only act as parents of submenus.
    /// </summary>
    private SelectableMenuItem CreateMenuItem(
        string name,
        Action command,
        BitmapImage image,
        ObservableCollection<ICommonMenuItem> children = null)
    {
        var result = new SelectableMenuItem
        {
            Name = TranslatorExtension.Translate(name),
            ImageWidth = 16.0,
            ImageHeight = 16.0,
            Image = image,
            Command = command == null ? null : new DelegateCommand(command),
            Children = children
        };

        return result;
    }

    /// <summary>
    /// Variant for entries whose command is gated by canExecute; it takes no children.
    /// </summary>
    private SelectableMenuItem CreateMenuItem(
        string name,
        Action command,
        Func<bool> canExecute,
        BitmapImage image)
    {
        var result = new SelectableMenuItem
        {
            Name = TranslatorExtension.Translate(name),
            ImageWidth = 16.0,
            ImageHeight = 16.0,
            Image = image,
            Command = command == null ? null : new DelegateCommand(command, canExecute)
        };

        return result;
    }

    /// <summary>
    /// The Add and Subtract submenus hold matching entries that differ only in the subtract flag
    /// they pass. Fill, clear, invert, duplicate, rename and delete follow. Each call creates new
    /// BitmapImage instances from pack URIs in the application's resources.
    /// </summary>
    private ObservableCollection<ICommonMenuItem> GetContextMenuItems()
    {
        // The brush and gradient entries open a mask tab. The three entries after the separator
        // append a detected mask at once, and are enabled only through their Has… checks.
        var mask = new ObservableCollection<ICommonMenuItem>
        {
            CreateMenuItem(
                "Brush",
                AddBrush,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/brush@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Linear Gradient",
                AddLinearGradient,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/lGradient@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Radial Gradient",
                AddRadialGradient,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/rGradient@2x.png", UriKind.Absolute))
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Person(s)",
                AddPersonsMask,
                HasPersonsMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/persons@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Background",
                AddBackgroundMask,
                HasBackroundMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/background@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Sky",
                AddSkyMask,
                HasSkyMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/sky@2x.png", UriKind.Absolute))
            )
        };
        var unMask = new ObservableCollection<ICommonMenuItem>
        {
            CreateMenuItem(
                "Brush",
                SubtractBrush,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/brush@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Linear Gradient",
                SubtractLinearGradient,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/lGradient@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Radial Gradient",
                SubtractRadialGradient,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/rGradient@2x.png", UriKind.Absolute))
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Person(s)",
                SubtractPersonsMask,
                HasPersonsMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/persons@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Background",
                SubtractBackgroundMask,
                HasBackroundMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/background@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Sky",
                SubtractSkyMask,
                HasSkyMask,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/sky@2x.png", UriKind.Absolute))
            )
        };

        var result = new ObservableCollection<ICommonMenuItem>
        {
            CreateMenuItem(
                "Add",
                null,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/add@2x.png", UriKind.Absolute)),
                mask
            ),
            CreateMenuItem(
                "Subtract",
                null,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/substruct@2x.png", UriKind.Absolute)),
                unMask
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Fill",
                FillLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/fill@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Clear",
                ClearLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/clear@2x.png", UriKind.Absolute))
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Invert",
                InvertLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/invert@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Duplicate",
                DuplicateLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/duplicate@2x.png", UriKind.Absolute))
            ),
            CreateMenuItem(
                "Duplicate & Invert",
                DuplicateInvertLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/duplicate&invert@2x.png", UriKind.Absolute))
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Rename",
                RenameCommandExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/rename@2x.png", UriKind.Absolute))
            ),
            new MenuSeparator(),
            CreateMenuItem(
                "Delete",
                RemoveLayerExecute,
                new BitmapImage(new Uri(
                    "pack://application:,,,/Aperty.Parts;component/005_TalleLinUI/src/Resources/delete@2x.png", UriKind.Absolute))
            )
        };

        return result; 
    }

    /// <summary>
    /// Read through the current composer. With no storage or no composer the answer is false, so
    /// the entry is disabled.
    /// </summary>
    private bool HasSkyMask() =>
      _composerStorage?.CurrentImageComposer?.HasSky ?? false;

    private bool HasBackroundMask() =>
      _composerStorage?.CurrentImageComposer?.HasPersons ?? false;

    private bool HasPersonsMask() =>
      _composerStorage?.CurrentImageComposer?.HasPersons ?? false;

    /// <summary>
    /// The brush and gradient handlers differ only in the tab they open and the subtract flag,
    /// which NavigateToMaskTab forwards to the navigator. Each one also sends an analytics event.
    /// </summary>
    private void AddBrush()
    {
        NavigateToMaskTab(NavigationToViewEnum.BrushMask);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Add_Brush");
    }

    private void SubtractBrush()
    {
        NavigateToMaskTab(NavigationToViewEnum.BrushMask, true);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Subtract_Brush");
    }

    private void AddLinearGradient()
    {
        NavigateToMaskTab(NavigationToViewEnum.LinearGradientMask);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Add_Linear");
    }

    private void SubtractLinearGradient()
    {
        NavigateToMaskTab(NavigationToViewEnum.LinearGradientMask, true);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Subtract_Linear");
    }

    private void AddRadialGradient()
    {
        NavigateToMaskTab(NavigationToViewEnum.RadialGradientMask);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Add_Radial");
    }

    private void SubtractRadialGradient()
    {
        NavigateToMaskTab(NavigationToViewEnum.RadialGradientMask, true);
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, "Subtract_Radial");
    }

    /// <summary>
    /// The detected-mask handlers go straight to ModifyMask, which also sends their analytics
    /// event.
    /// </summary>
    private void AddPersonsMask()
    {
        ModifyMask(LayerMaskingType.Person, false);
    }

    private void AddBackgroundMask()
    {
        ModifyMask(LayerMaskingType.Background, false);
    }

    private void AddSkyMask()
    {
        ModifyMask(LayerMaskingType.Sky, false);
    }

    private void SubtractPersonsMask()
    {
        ModifyMask(LayerMaskingType.Person, true);
    }

    private void SubtractBackgroundMask()
    {
        ModifyMask(LayerMaskingType.Background, true);
    }

    private void SubtractSkyMask()
    {
        ModifyMask(LayerMaskingType.Sky, true);
    }

    /// <summary>
    /// Makes this layer current, then appends the detected mask to it. The event name joins the
    /// mode and the enum's description: subtracting Sky sends "Subtract_" followed by Sky's
    /// description.
    /// </summary>
    private void ModifyMask(LayerMaskingType maskingType, bool subtract)
    {
        _composerStorage?.CurrentImageComposer?.SetCurrentLayer(_layerModel);
        _composerStorage?.CurrentImageComposer?.AppendMaskToAdjustmentLayer(_layerModel.Id, maskingType, subtract);
        string status = subtract ? "Subtract" : "Add";
        Analytics.Send(AnalyticsEventsEnum.Uncategorized, $"{status}_{maskingType.GetDescription()}");
    }

    /// <summary>
    /// Refreshes the mask flag and makes this layer current before switching tabs, so the mask tab
    /// acts on this layer.
    /// </summary>
    private void NavigateToMaskTab(NavigationToViewEnum navigationView, bool subtract = false)
    {
        UpdateHasMask();
        _composerStorage?.CurrentImageComposer?.SetCurrentLayer(_layerModel);
        _maskNavigator.SelectMaskTab(navigationView, subtract);
    }

    /// <summary>
    /// A layer whose properties differ from the defaults is marked as having a mask; a layer still
    /// at its defaults has the flag cleared.
    /// </summary>
    private void UpdateHasMask()
    {
        if (_layerModel != null)
        {
            bool hadMask = !_layerModel.HasDefaultProperties();
            _layerModel.SetHasMask(hadMask);
        }
    }

    /// <summary>
    /// async void, because it runs both as a menu Action and from the double-click handler, and it
    /// waits for the inline edit to finish. An empty result, from a cancel or from blank text,
    /// leaves the name unchanged. Otherwise the manipulator is told first, and then the displayed
    /// Name is updated.
    /// </summary>
    private async void RenameCommandExecute()
    {
        string name = await RenameAsync();
        if (!string.IsNullOrEmpty(name))
        {
            _layerManipulator.SetLayerName(_layerModel.Id, name);
            Name = name;
        }
    }

    /// <summary>
    /// Starts an inline rename only when no edit is running and the row is not the base layer.
    /// Marking the event handled stops it from travelling further.
    /// </summary>
    private void DoubleClickRenameCommandExecute(MouseButtonEventArgs e)
    {
        if (!IsNameEditing && !IsBaseLayer)
        {
            e.Handled = true;
            RenameCommandExecute();
        }
    }

    /// <summary>
    /// Turns null from a cancelled edit, or text without content, into an empty string, which is
    /// what the caller checks for.
    /// </summary>
    private async Task<string> RenameAsync()
    {
        string newName = await GetNewNameAsync().FreeContext();
        if (newName.HasText())
        {
            return newName;
        }
        return string.Empty;
    }

    /// <summary>
    /// Done commits the new text. Any other reason puts back the previous text, and SetName may
    /// complete the pending task with it first. For example, leaving an edit of "Sky" without Done
    /// completes the rename with "Sky", so the cancel that follows has no effect and the old name
    /// is written again.
    /// </summary>
    private void NameChangedCommandExecute(EditableTextChangedEventArgs args)
    {
        if (args.Reason == TextChangeReason.Done)
        {
            SetName(args.NewText);
        }
        else
        {
            SetName(args.PreviewsText);
            _renameTaskCompletionSource?.TrySetCanceled();
        }
    }

    /// <summary>
    /// Blank or null text is ignored and the pending rename stays open. Otherwise the trimmed text
    /// completes it, so "  Sky " yields "Sky". TrySetResult does nothing if the task has already
    /// finished.
    /// </summary>
    private void SetName(string newName)
    {
        if (newName.HasText())
        {
            newName = newName.Trim();
            _renameTaskCompletionSource.TrySetResult(newName);
        }
    }

    /// <summary>
    /// Cancels any rename still pending before starting a new one, so an earlier wait ends with
    /// null. Cancelling the source throws TaskCanceledException, which the catch turns into null.
    /// The finally resets IsNameEditing whether the edit ends in a result or a cancel.
    /// </summary>
    private async Task<string> GetNewNameAsync()
    {
        _renameTaskCompletionSource?.TrySetCanceled();
        _renameTaskCompletionSource = new TaskCompletionSource<string>();

        try
        {
            IsNameEditing = true;
            return await _renameTaskCompletionSource.Task.FreeContext();
        }
        catch (OperationCanceledException)
        {
            return null;
        }
        finally
        {
            IsNameEditing = false;
        }
    }

    /// <summary>
    /// Reads the image from the concrete LayerModel; a model of any other type gives a null
    /// preview.
    /// </summary>
    private void OnPreviewChanged()
    {
        Preview = (_layerModel as LayerModel)?.Preview;
    }

    private void ContextMenuOpenCommandExecute()
    {
    }
}
