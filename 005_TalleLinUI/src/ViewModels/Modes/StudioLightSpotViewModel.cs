/*
 * Models one light spot on the studio-light canvas. It holds the spot's index, colour, selection
 * and drag state, plus an on-screen Position and an image-relative RelativePosition, which the
 * owning view model keeps in step. Its context menu offers Hide and Remove. Neither command
 * changes anything here; each only raises HideCommandExecuted or RemoveCommandExecuted so the
 * owner can report the action. The owner must call CountLightPointsChanged whenever the total
 * number of lights changes, because Remove is enabled only while more than one light exists.
 */
using Common.Infrastructure.Interfaces;
using Common.MVVM;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Localizer.Helpers;
using Prism.Commands;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace TalleLin.UI.ViewModels.Modes
{
    public class StudioLightSpotViewModel : ObservableItem, IStudioLightSpot
    {
        /// <summary>
        /// Keys passed through Translate for the first menu entry; UpdateMenu chooses between them.
        /// </summary>
        private const string HideMenuTitle = "Hide";
        private const string ShowMenuTitle = "Show";

        private bool _isSelected;
        private bool _isDragging;
        private bool _isVisible;
        private Color _color = Colors.White;
        /// <summary>
        /// Total number of lights as last reported by CountLightPointsChanged. It starts at 0, so
        /// Remove stays disabled until the first report.
        /// </summary>
        private int _countLightPoints;
        private Point _position;
        private Point _relativePosition;
        private ObservableCollection<ICommonMenuItem> _contextMenuItems;
        private DelegateCommand _hideCommand;
        private DelegateCommand _removeCommand;
        /// <summary>
        /// Kept so that UpdateMenu can rename the first menu entry in place.
        /// </summary>
        private SelectableMenuItem _showHideMenu;

        public event EventHandler HideCommandExecuted;

        public event EventHandler RemoveCommandExecuted;

        public int Index { get; init; }

        /// <summary>
        /// Always false, so UpdateMenu always picks the Hide title.
        /// </summary>
        public bool IsHidden => false;

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public Point RelativePosition
        {
            get => _relativePosition;
            set => SetProperty(ref _relativePosition, value);
        }

        public Point Position
        {
            get => _position;
            set => SetProperty(ref _position, value);
        }

        public Color Color
        {
            get => _color;
            set => SetProperty(ref _color, value);
        }

        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }

        public bool IsDragging
        {
            get => _isDragging;
            set => SetProperty(ref _isDragging, value);
        }

        public ObservableCollection<ICommonMenuItem> ContextMenuItems => _contextMenuItems;

        /// <summary>
        /// Created on first access. GetContextMenu, called from the constructor, is that first
        /// access, so the menu items and these properties share the same command instances.
        /// </summary>
        public DelegateCommand HideCommand => _hideCommand ??=
            new DelegateCommand(HideCommandExecute, HideCommandCanExecute);

        public DelegateCommand RemoveCommand => _removeCommand ??=
            new DelegateCommand(RemoveCommandExecute, RemoveCommandCanExecute);

        public StudioLightSpotViewModel()
        {
            // The menu is built once and the collection is never replaced; only the first entry's
            // Name changes later.
            _contextMenuItems = GetContextMenu();
        }

        /// <summary>
        /// Stores the count first so that the refreshed CanExecute state reads the new value.
        /// </summary>
        public void CountLightPointsChanged(int countLightPoints)
        {
            _countLightPoints = countLightPoints;
            UpdateMenu();
        }

        private ObservableCollection<ICommonMenuItem> GetContextMenu()
        {
            var contextMenu = new ObservableCollection<ICommonMenuItem>();

            _showHideMenu =
                new SelectableMenuItem(HideMenuTitle.Translate(), HideCommand);
            contextMenu.Add(_showHideMenu);

            contextMenu.Add(new SelectableMenuItem("Remove".Translate(), RemoveCommand));

            return contextMenu;
        }

        private void HideCommandExecute()
        {
            HideCommandExecuted?.Invoke(this, EventArgs.Empty);
        }

        private bool HideCommandCanExecute()
        {
            return true;
        }

        private void RemoveCommandExecute()
        {
            RemoveCommandExecuted?.Invoke(this, EventArgs.Empty);
        }

        private bool RemoveCommandCanExecute()
        {
            // With one light left, 1 > 1 is false, so the last light cannot be removed; with two,
            // Remove is enabled.
            return _countLightPoints > 1;
        }

        private void UpdateMenu()
        {
            if (_showHideMenu is not null)
            {
                _showHideMenu.Name = IsHidden ? ShowMenuTitle.Translate() : HideMenuTitle.Translate();
            }

            // Makes bound menu items re-query RemoveCommandCanExecute after the count changed.
            RemoveCommand.RaiseCanExecuteChanged();
        }
    }
}
