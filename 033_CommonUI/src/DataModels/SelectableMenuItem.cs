using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Input;
using Common.MVVM;
using Common.UI.Interfaces.MenuItems;
using Prism.Commands;

namespace Common.UI.DataModels
{
    /// <summary>
    /// A menu entry: its caption, the command it runs (with the item itself as the parameter), the
    /// value it stands for, an optional icon with its size, a shortcut text and its sub-items.
    /// </summary>
    public class SelectableMenuItem : ObservableItem, ICommonMenuItem
    {
        private string _name;
        private bool _isChecked;
        private ObservableCollection<ICommonMenuItem> _children;

        public SelectableMenuItem()
        {
        }

        public SelectableMenuItem(string name)
        {
            _name = name;
        }

        public SelectableMenuItem(string name, ICommand command)
            : this(name)
        {
            Command = command;
        }

        /// <summary>
        /// An entry that runs the action with the item it is given when chosen.
        /// </summary>
        public SelectableMenuItem(string name, Action<ICommonMenuItem> action)
            : this(name, new DelegateCommand<ICommonMenuItem>(action))
        {
        }

        public SelectableMenuItem(string name, object image)
            : this(name)
        {
            Image = image;
        }

        public SelectableMenuItem(string name, ICommand command, string inputGestureText)
            : this(name, command)
        {
            InputGestureText = inputGestureText;
        }

        public SelectableMenuItem(object itemData, string name, ICommand command, object image = null, double imageWidth = double.NaN, double imageHeight = double.NaN)
            : this(name, command)
        {
            ItemData = itemData;
            Image = image;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
        }

        /// <summary>
        /// An entry that previews what it stands for while the pointer is over it.
        /// </summary>
        public SelectableMenuItem(object itemData, string name, ICommand command, ICommand mouseEnterCommand)
            : this(itemData, name, command)
        {
            MouseEnterCommand = mouseEnterCommand;
        }

        public SelectableMenuItem(object itemData, string name, Action<ICommonMenuItem> command, Action<ICommonMenuItem> mouseEnterCommand)
            : this(itemData, name, new DelegateCommand<ICommonMenuItem>(command), new DelegateCommand<ICommonMenuItem>(mouseEnterCommand))
        {
        }

        public ICommand MouseEnterCommand { get; set; }

        public ICommand MouseLeaveCommand { get; set; }

        public ICommand SubmenuOpenedCommand { get; set; }

        public ICommand SubmenuClosedCommand { get; set; }

        public ICommand SubmenuMouseLeaveCommand { get; set; }

        /// <summary>
        /// Run with the item when the user deletes it from the menu; only a deletable item has one.
        /// </summary>
        public ICommand DeleteCommand { get; set; }

        public bool CanDelete { get; set; }

        public SolidColorBrush HoverBackgroundColor { get; set; }

        /// <summary>
        /// True for an item the user has no right to yet, shown with a lock.
        /// </summary>
        public virtual bool IsShowLock => false;

        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        public ICommand Command { get; set; }

        public object ItemData { get; }

        /// <summary>
        /// The icon shown beside the caption: an image source or an element.
        /// </summary>
        public object Image { get; set; }

        public double ImageWidth { get; set; } = double.NaN;

        public double ImageHeight { get; set; } = double.NaN;

        /// <summary>
        /// The caption's colour; null keeps the menu's own.
        /// </summary>
        public SolidColorBrush ForegroundColor { get; set; }

        public string InputGestureText { get; set; }

        /// <summary>
        /// Text shown after the name, dimmed (e.g. " • 80% quality").
        /// </summary>
        public string SecondaryText { get; set; }

        /// <summary>
        /// The item's id for UI automation.
        /// </summary>
        public string AutomationID { get; set; }

        public bool IsChecked
        {
            get => _isChecked;
            set => SetProperty(ref _isChecked, value);
        }

        public ObservableCollection<ICommonMenuItem> Children
        {
            get => _children;
            set => SetProperty(ref _children, value);
        }

        public void Uncheck()
        {
            IsChecked = false;
        }

        /// <summary>
        /// Asks the item's command, and those of its sub-items, whether they can run now.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            (Command as DelegateCommandBase)?.RaiseCanExecuteChanged();
            if (_children == null)
            {
                return;
            }

            foreach (ICommonMenuItem child in _children)
            {
                child.RaiseCanExecuteChanged();
            }
        }
    }
}
