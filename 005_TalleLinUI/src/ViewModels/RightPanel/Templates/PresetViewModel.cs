/*
 * View model for one preset tile. It shows the preset's name, a preview loaded on first read, and
 * an amount kept in whole percent that becomes a 0 to 1 value for the model. ApplyPreset selects
 * the preset and starts a 150 ms timer. If the model reports PresetRendered first, the tile shows
 * as selected with no progress indicator. If the timer fires first, IsInProcess shows progress
 * until the render arrives. Renaming uses a TaskCompletionSource that NameChangedCommand
 * completes. The context menu always has a favorites toggle and adds Rename and Delete for user
 * presets.
 */
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Logics.Special;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.UI;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using TalleLin.Core.Templates.Models;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;

using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace TalleLin.UI.ViewModels.RightPanel.Templates
{
    public class PresetViewModel : ObservableItem
    {
        /// <summary>
        /// With the divide-by-100 conversion, the default of 100 maps to MiplDefaultAmount, 1.0.
        /// </summary>
        public const int DefaultAmount = 100;
        public const float MiplDefaultAmount = 1.0f;

        /// <summary>
        /// Progress is shown only if rendering takes longer than this many milliseconds, so quick
        /// renders never flash a spinner.
        /// </summary>
        private const int MinimumProgressTimeout = 150;

        private const string RenameMenuTitle = "Rename";
        private const string DeleteMenuTitle = "Delete";
        private const string AddToFavoritesTitle = "Add to favorites";
        private const string RemoveFromFavoritesTitle = "Remove from favorites";

        /// <summary>
        /// Kept so its title and icon can be updated in place when the menu opens, after the
        /// favorite state has changed.
        /// </summary>
        private SelectableMenuItem _addRemoveFromFavorites;

        private readonly INewPresetModel _model;
        private readonly ObservableCollection<ICommonMenuItem> _contextMenuItems;
        private readonly DispatcherTimer _progressTimeoutTimer;

        private int _amount;
        private string _valueStr;
        private string _presetName;

        private bool _isSelected;
        private bool _isInProcess;
        private bool _isNameEditing;
        private Common.Infrastructure.Images.IImageControl _preview;
        private bool _isShowSelect;
        /// <summary>
        /// The rename waiting for the name editor. GetNewNameAsync replaces it and the name
        /// commands complete it.
        /// </summary>
        private TaskCompletionSource<string> _renameTaskCompletionSource;

        private DelegateCommand _amountCommand;
        private DelegateCommand _previewAmountCommand;
        private ICommand _mouseEnterCommand;
        private ICommand _mouseLeaveCommand;
        private DelegateCommand _renameCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _amountTextBoxChangedCommand;

        private DelegateCommand _addRemoveFromFavoritesCommand;
        private DelegateCommand _contextMenuOpeningCommand;
        private DelegateCommand<EditableTextChangedEventArgs> _nameChangedCommand;

        public ICommand NameChangedCommand => _nameChangedCommand ?? (_nameChangedCommand = new DelegateCommand<EditableTextChangedEventArgs>(NameChangedCommandExecute));
        public DelegateCommand AmountCommand => _amountCommand ?? (_amountCommand = new DelegateCommand(OnAmount));
        public DelegateCommand PreviewAmountCommand => _previewAmountCommand ?? (_previewAmountCommand = new DelegateCommand(OnPreviewAmount));
        public ICommand MouseEnterCommand => _mouseEnterCommand ?? (_mouseEnterCommand = new DelegateCommand(OnEnterPreviewMode));
        public ICommand MouseLeaveCommand => _mouseLeaveCommand ?? (_mouseLeaveCommand = new DelegateCommand(OnExitPreviewMode));

        public DelegateCommand RenameCommand => _renameCommand ?? (_renameCommand = new DelegateCommand(RenameCommandExecute, RenameCommandCanExecute));
        public DelegateCommand DeleteCommand => _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute, DeleteCommandCanExecute));
        public DelegateCommand AddRemoveFromFavoritesCommand => _addRemoveFromFavoritesCommand ?? (_addRemoveFromFavoritesCommand = new DelegateCommand(AddRemoveFromFavoritesCommandExecute, AddRemoveFromFavoritesCommandCanExecute));

        public ObservableCollection<ICommonMenuItem> PresetContextMenuItems => _contextMenuItems;
        public DelegateCommand ContextMenuOpeningCommand => _contextMenuOpeningCommand ?? (_contextMenuOpeningCommand = new DelegateCommand(ContextMenuOpeningCommandExecute));
        public DelegateCommand AmountTextBoxChangedCommand => _amountTextBoxChangedCommand ?? (_amountTextBoxChangedCommand = new DelegateCommand(OnAmountTextBoxChanged));

        public int Amount
        {
            get => _amount;
            set => SetProperty(ref _amount, value);
        }

        public string ValueAmountStr
        {
            get => _valueStr;
            set => SetProperty(ref _valueStr, value);
        }

        public string PresetName
        {
            get => _presetName;
            set => SetProperty(ref _presetName, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsShowSelect
        {
            get => _isShowSelect;
            set => SetProperty(ref _isShowSelect, value);
        }

        public bool IsInProcess
        {
            get => _isInProcess;
            set => SetProperty(ref _isInProcess, value);
        }

        public bool IsNameEditing
        {
            get => _isNameEditing;
            set => SetProperty(ref _isNameEditing, value);
        }

        public INewPresetModel Model => _model;

        /// <summary>
        /// The preset's preview; its loading starts at the first read, and it is announced once
        /// loaded.
        /// </summary>
        public Common.Infrastructure.Images.IImageControl Preview
        {
            get
            {
                // Loading starts only when no image is held yet and the model has a lazy source.
                // The getter returns null until LoadPreviewAsync stores the image and raises the
                // change.
                if (_preview == null && _model.LazyImage != null)
                {
                    _ = LoadPreviewAsync();
                }

                return _preview;
            }
        }

        public PresetViewModel(INewPresetModel model)
        {
            _model = model;
            // The model's Renamed event below keeps PresetName in step afterwards.
            PresetName = _model.Name;
            Amount = DefaultAmount;

            _model.PresetRendered += OnPresetRendered;
            _model.Renamed += OnPresetRenamed;

            // The field is always null at this point, so the menu is built once here. Later
            // changes only touch the favorites item.
            _contextMenuItems = _contextMenuItems ?? GetContextMenu();

            // The timer is created disabled and runs on the creating thread's dispatcher.
            // ApplyPreset enables it, and the tick or the render disables it again.
            _progressTimeoutTimer = new DispatcherTimer(TimeSpan.FromMilliseconds(MinimumProgressTimeout), DispatcherPriority.Background, OnMinimumProgressTimerTick, Dispatcher.CurrentDispatcher)
            {
                IsEnabled = false
            };
        }

        public void ApplyPreset()
        {
            // While progress is shown, further apply requests are ignored until the render
            // finishes or is cancelled.
            if (IsInProcess)
            {
                return;
            }

            _model.ExitLookPreviewMode();
            IsShowSelect = false;
            // A single assignment sets IsSelected and also starts the progress timer.
            IsSelected = _progressTimeoutTimer.IsEnabled = true;
            // The model receives Amount divided by 100, so an Amount of 75 is sent as 0.75.
            _model.Select(GetConvertedToMiplAmount());
            _model.SendAnalytics(AnalyticsEventsEnum.UsePreset, GetPresetName());
        }

        public void SelectCurrent()
        {
            IsShowSelect = true;
            IsSelected = true;
            IsInProcess = false;
        }

        public void SetAmount(float amount)
        {
            // The cast truncates, so a model amount of 0.755 becomes 75.
            Amount = GetConvertedFromMiplAmount(amount);
        }

        public void CancelApplying()
        {
            Amount = DefaultAmount;
            IsShowSelect = false;
            IsSelected = false;
            // Stops a pending timer or progress display. Because IsSelected is already false, it
            // also clears IsShowSelect.
            OnPresetRendered();
            _model.Deselect();
        }

        public bool IsSamePresetInfo(PresetInfo presetInfo)
        {
            var result = true;

            // A match needs a non-empty Uuid, a Guid that matches ignoring case, and an exactly
            // equal float amount. For example, Amount 50 matches only a PresetInfo.Amount of
            // exactly 0.5.
            if (presetInfo.Uuid.IsNullOrEmpty()
                || Model.Guid.ToLower() != presetInfo.Uuid.ToLower()
                || presetInfo.Amount != GetConvertedToMiplAmount())
            {
                result = false;
            }

            return result;
        }

        private void OnPresetRendered()
        {
            // Acts only while an apply is pending or in progress. IsShowSelect follows IsSelected,
            // so after ApplyPreset the tile ends up showing as selected.
            if (IsInProcess || _progressTimeoutTimer.IsEnabled)
            {
                IsShowSelect = IsSelected;
                _progressTimeoutTimer.IsEnabled = IsInProcess = false;
            }
        }

        private void OnMinimumProgressTimerTick(object sender, EventArgs e)
        {
            // Rendering has taken longer than the minimum, so progress is shown now. Disabling the
            // timer makes it tick only once per apply.
            IsInProcess = true;
            IsShowSelect = true;
            _progressTimeoutTimer.IsEnabled = false;
        }

        private async Task LoadPreviewAsync()
        {
            // The image is stored first so that the notification below makes bindings read it back
            // through Preview.
            _preview = await _model.LazyImage.GetAsync().KeepContext();
            RaisePropertyChanged(nameof(Preview));
        }

        private void OnAmount()
        {
            _model.UpdateAmount(GetConvertedToMiplAmount());
        }

        private void OnPresetRenamed()
        {
            PresetName = _model.Name;
        }

        private void OnPreviewAmount()
        {
            _model.UpdatePreviewAmount(GetConvertedToMiplAmount(), CancellationToken.None);
        }

        private void OnEnterPreviewMode()
        {
            // Hover preview is skipped for the selected preset, so that moving the mouse over it
            // does not disturb the applied look.
            if (!IsSelected)
            {
                _model.EnterPreviewMode();
            }
        }

        private void OnExitPreviewMode()
        {
            if (!IsSelected)
            {
                _model.ExitLookPreviewMode();
            }
        }

        /// <summary>
        /// Float division, so 50 becomes 0.5 and 100 becomes 1.0.
        /// </summary>
        private float GetConvertedToMiplAmount()
        {
            return Amount / 100.0f;
        }

        private int GetConvertedFromMiplAmount(float amount)
        {
            return (int)(amount * 100);
        }

        private ObservableCollection<ICommonMenuItem> GetContextMenu()
        {
            // The title and icon reflect IsFavorite when the menu is built. UpdateMenuItems
            // refreshes them each time the menu opens.
            _addRemoveFromFavorites = new SelectableMenuItem(GetFavoritesMenuItemName().Translate(), AddRemoveFromFavoritesCommand)
            {
                ImageWidth = 16,
                ImageHeight = 16,
                Image = new BitmapImage(new Uri(GetFavoritesMenuItemIcon(), UriKind.Absolute))
            };

            var contextMenuItems = new ObservableCollection<ICommonMenuItem>
            {
                _addRemoveFromFavorites
            };

            // Rename and Delete appear only for user presets, matching the conditions in their
            // CanExecute methods.
            if (Model.PresetType == PresetType.User)
            {
                contextMenuItems.Add(new SelectableMenuItem(RenameMenuTitle.Translate(), RenameCommand)
                {
                    ImageWidth = 14,
                    ImageHeight = 9,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/033_CommonUI/src/Resources/rename@2x.png", UriKind.Absolute))
                });
                contextMenuItems.Add(new MenuSeparator());
                contextMenuItems.Add(new SelectableMenuItem(DeleteMenuTitle.Translate(), DeleteCommand)
                {
                    ImageWidth = 12,
                    ImageHeight = 14,
                    Image = new BitmapImage(new Uri("pack://application:,,,/Aperty.Parts;component/033_CommonUI/src/Resources/trash@2x.png", UriKind.Absolute))
                });
            }


            return contextMenuItems;
        }

        private void OnAmountTextBoxChanged()
        {
            Model.UpdateAmount(GetConvertedToMiplAmount());
        }

        private string GetFavoritesMenuItemName()
        {
            return Model.IsFavorite ? RemoveFromFavoritesTitle : AddToFavoritesTitle;
        }

        private string GetFavoritesMenuItemIcon()
        {
            return Model.IsFavorite ? "pack://application:,,,/Aperty.Parts;component/033_CommonUI/src/Resources/removeFavorite@2x.png" : "pack://application:,,,/Aperty.Parts;component/033_CommonUI/src/Resources/favorite@2x.png";
        }

        private bool RenameCommandCanExecute()
        {
            return Model.PresetType == PresetType.User;
        }

        private async void RenameCommandExecute()
        {
            // RenameAsync returns an empty string when editing is cancelled or left blank, and
            // that value is still passed to UpdateName.
            string newName = await RenameAsync();
            _model.UpdateName(newName);
        }

        private void AddRemoveFromFavoritesCommandExecute()
        {
            // Flips the favorite flag. The menu's wording follows on the next opening through
            // ContextMenuOpeningCommand.
            _model.SetFavorite(!_model.IsFavorite);
        }

        private bool AddRemoveFromFavoritesCommandCanExecute()
        {
            return true;
        }

        private bool DeleteCommandCanExecute()
        {
            return Model.PresetType == PresetType.User;
        }

        private string GetPresetName()
        {
             return Model.AnalyticsName;
        }

        private void DeleteCommandExecute()
        {
            _model.DeleteWithDialog();
        }

        private void NameChangedCommandExecute(EditableTextChangedEventArgs args)
        {
            if (args.Reason == TextChangeReason.Done)
            {
                SetName(args.NewText);
            }
            else
            {
                // Tries the previous text before cancelling. If the previous text has content, the
                // wait completes with that name and the cancel has no effect. If it is blank, the
                // cancel goes through and RenameAsync returns an empty string.
                SetName(args.PreviewsText);
                _renameTaskCompletionSource.TrySetCanceled();
            }
        }

        private void SetName(string newName)
        {
            // Null or blank text is ignored, leaving the wait open.
            if (newName.HasText())
            {
                newName = newName.Trim();
                _renameTaskCompletionSource.TrySetResult(newName);
            }
        }


        public async Task<string> RenameAsync()
        {
            var result = await GetNewNameAsync().FreeContext();
            // A cancelled edit gives null here, which is turned into an empty string for callers.
            return result.HasText() ? result : string.Empty;
        }

        private void ContextMenuOpeningCommandExecute()
        {
            UpdateMenuItems();
        }

        private void UpdateMenuItems()
        {
            // The favorite state may have changed since the menu was built, so the title and icon
            // are rebuilt on every opening.
            _addRemoveFromFavorites.Name = GetFavoritesMenuItemName().Translate();
            _addRemoveFromFavorites.Image = new BitmapImage(new Uri(GetFavoritesMenuItemIcon(), UriKind.Absolute));
        }

        private async Task<string> GetNewNameAsync()
        {
            // Any rename still waiting is cancelled first, so its caller ends with null instead of
            // hanging.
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
                // Editing mode ends whether a name arrived or editing was cancelled.
                IsNameEditing = false;
            }
        }
    }
}
