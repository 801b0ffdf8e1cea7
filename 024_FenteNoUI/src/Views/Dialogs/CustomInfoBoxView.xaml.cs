namespace FenteNo.UI.Views.Dialogs;

using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Infrastructure.DataModels.Dialogs;
using FenteNo.UI.Interfaces;
using FenteNo.UI.ViewModels.Dialogs;

/// <summary>
/// Interaction logic for CustomInfoBoxView.xaml.
/// </summary>
public partial class CustomInfoBoxView : Window, ICustomMessageBoxView
{
    private readonly CustomMessageBoxViewModel _messageBoxViewModel = null;
    private MessageBoxResult _messageDialogResult;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomInfoBoxView"/> class.
    /// </summary>
    public CustomInfoBoxView()
    {
        this.InitializeComponent();

        // Each view builds its own view model; the handler keeps this window tied to the view
        // model's close request.
        this._messageBoxViewModel = new CustomMessageBoxViewModel();
        this._messageBoxViewModel.CloseRequest += this.OnCloseRequestEvent;

        this.DataContext = this._messageBoxViewModel;
    }

    /// <summary>
    /// Event handler to notify message box closed event.
    /// </summary>
    public event EventHandler<CustomMessageBoxClosedEventArgs> MessageBoxClosed;

    /// <summary>
    /// Shows the message box with specifies message.
    /// </summary>
    /// <param name="info">specifies message info to display in message box.</param>
    public void ShowDialog(MessageBoxInfo info)
    {
        // The message is loaded before the window is shown, so bindings are filled when it first
        // renders.
        this._messageBoxViewModel.Show(info);
        // The owner must be set before ShowDialog or Show, since WPF rejects changing it on a
        // modal window once shown.
        this.SetOwner();
        this.ShowDialog();
    }

    /// <summary>
    /// Shows the message box with specifies message.
    /// </summary>
    /// <param name="info">specifies message info to display in message box.</param>
    public void Show(MessageBoxInfo info)
    {
        this._messageBoxViewModel.Show(info);
        this.SetOwner();
        this.Show();
    }

    // Set owner of the application to prevent click on any other UI elements.
    private void SetOwner()
    {
        try
        {
            // The active window is preferred so the box appears over a child dialog that has focus
            // rather than behind it.
            var window = System.Windows.Application.Current.Windows
                .Cast<Window>()
                .FirstOrDefault(w => w.IsActive)
                         ?? System.Windows.Application.Current.MainWindow;
            // Assigning a window that has never been shown as owner throws, so only a visible one
            // is used.
            if (window is { IsVisible: true })
            {
                this.Owner = window;
            }

            this.WindowStartupLocation = this.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
        catch
        {
            // In unit test environment, there will not be any active windows. Since owner,
            // contains the reference of main application, if not set, the dialog will
            // always be foreground window.
        }
    }

    /// <summary>
    /// Raised by the view model when a button is chosen.
    /// </summary>
    private void OnCloseRequestEvent(object sender, MessageBoxResult e)
    {
        // Keep a copy of the result because at the time the DialogResult is accessed, it's sometimes already been de-referenced
        this._messageDialogResult = e;
        // The result is stored before Close so OnViewClosed can report it.
        this.Close();
    }

    private void OnViewClosed(object sender, EventArgs e)
    {
        // If the window closes by any other route, the result is the default value of
        // MessageBoxResult, which is None.
        this.MessageBoxClosed?.Invoke(this, new CustomMessageBoxClosedEventArgs { DialogResult = this._messageDialogResult, IsCheckboxChecked = this._messageBoxViewModel.IsCheckboxChecked });
    }

    /// <summary>
    /// Handles mouse down event to enable message view drag.
    /// </summary>
    /// <param name="sender">specifies the active view.</param>
    /// <param name="e">MouseButtonEventArgs.</param>
    private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove throws if the left button is not pressed, so a right-click on the view may
        // raise here.
        this.DragMove();
    }
}
