/*
 * Two-button message box window whose content and button results come from a
 * CustomMessageBoxViewModel created in the constructor. Show and ShowDialog pass the
 * MessageBoxInfo to the view model, attach the window to an owner, and open it modeless or modal.
 * When the view model requests a close, the chosen MessageBoxResult is stored and the window
 * closes. The closed handler then raises MessageBoxClosed with that result and the checkbox state.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FenteNo.UI.Interfaces;
using FenteNo.UI.ViewModels.Dialogs;
using Common.Infrastructure.DataModels.Dialogs;

namespace FenteNo.UI.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for TwoButtonsMessageBoxView.xaml
    /// </summary>
    public partial class TwoButtonsMessageBoxView : ICustomMessageBoxView
    {
        #region Fields

        private readonly CustomMessageBoxViewModel _messageBoxViewModel;
        /// <summary>
        /// This stays at MessageBoxResult.None until a close request arrives. Closing the window
        /// any other way therefore reports None.
        /// </summary>
        private MessageBoxResult _messageDialogResult;

        #endregion Fields

        #region Events

        public event EventHandler<CustomMessageBoxClosedEventArgs> MessageBoxClosed;

        #endregion Events

        #region Constructors

        public TwoButtonsMessageBoxView()
        {
            InitializeComponent();

            _messageBoxViewModel = new CustomMessageBoxViewModel();
            _messageBoxViewModel.CloseRequest += OnCloseRequestEvent;

            DataContext = _messageBoxViewModel;
        }

        #endregion Constructors

        #region Methods

        public void ShowDialog(MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);

            SetOwner();
            ShowDialog();
        }

        public void Show(MessageBoxInfo info)
        {
            _messageBoxViewModel.Show(info);

            SetOwner();
            Show();
        }

        private void SetOwner()
        {
            try
            {
                // The currently active window is preferred, with the main window as fallback. A
                // window that is not visible is skipped, because WPF rejects an owner that has not
                // been shown.
                var owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;

                if (owner != null && owner.IsVisible)
                {
                    Owner = owner;
                }

                // The window is centered on its owner when one was set, and on the screen
                // otherwise.
                WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            }
            catch { }
        }

        private void OnCloseRequestEvent(object sender, MessageBoxResult e)
        {
            _messageDialogResult = e;
            Close();
        }

        private void OnViewClosed(object sender, EventArgs e)
        {
            // The checkbox state is read at close time, so the event carries the user's final
            // choice.
            MessageBoxClosed?.Invoke(this, new CustomMessageBoxClosedEventArgs()
            {
                DialogResult = _messageDialogResult,
                IsCheckboxChecked = _messageBoxViewModel.IsCheckboxChecked
            });
        }

        /// <summary>
        /// Moves the window when its workspace is dragged
        /// </summary>
        private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }

        #endregion Methods
    }
}
