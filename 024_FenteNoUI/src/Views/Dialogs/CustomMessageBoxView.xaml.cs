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
/// Interaction logic for CustomMessageBoxView.xaml.
/// </summary>
public partial class CustomMessageBoxView : Window, ICustomMessageBoxView
{
    private readonly CustomMessageBoxViewModel _messageBoxViewModel = null;
    private MessageBoxResult _messageDialogResult;

    /// <summary>
    /// Initializes a new instance of the <see cref="CustomMessageBoxView"/> class.
    /// </summary>
    public CustomMessageBoxView()
    {
        this.InitializeComponent();

        // Same structure as CustomInfoBoxView; each window has its own view model and close
        // wiring.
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
        // The message is set first so the content is bound before the window appears.
        this._messageBoxViewModel.Show(info);
        // The owner is set after InitializeComponent but before showing; WPF does not allow
        // setting it on a modal window that is already shown.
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
            // Choosing the active window keeps the box above a focused child dialog; otherwise the
            // main window is used.
            var window = System.Windows.Application.Current.Windows
                .Cast<Window>()
                .FirstOrDefault(w => w.IsActive)
                         ?? System.Windows.Application.Current.MainWindow;
            // An owner must already have been shown, so an invisible window is never assigned.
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
    /// The result is kept in a field because OnViewClosed runs later, after the window has closed.
    /// </summary>
    private void OnCloseRequestEvent(object sender, MessageBoxResult e)
    {
        // Keep a copy of the result because at the time the DialogResult is accessed, it's sometimes already been de-referenced
        this._messageDialogResult = e;
        // Closing triggers OnViewClosed, which raises MessageBoxClosed with the stored result.
        this.Close();
    }

    private void OnViewClosed(object sender, EventArgs e)
    {
        // Window closes that bypass CloseRequest report the default result, None, together with
        // the current checkbox state.
        this.MessageBoxClosed?.Invoke(this, new CustomMessageBoxClosedEventArgs { DialogResult = this._messageDialogResult, IsCheckboxChecked = this._messageBoxViewModel.IsCheckboxChecked});
    }

    /// <summary>
    /// Handles mouse down event to enable message view drag.
    /// </summary>
    /// <param name="sender">specifies the active view.</param>
    /// <param name="e">MouseButtonEventArgs.</param>
    private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
    {
        // DragMove requires the left button to be down; otherwise it throws.
        this.DragMove();
    }
}
