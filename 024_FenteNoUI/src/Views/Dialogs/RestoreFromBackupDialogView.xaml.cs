namespace FenteNo.UI.Views.Dialogs;

using System.Windows;
using System.Windows.Input;
using ViewModels.Dialogs;

/// <summary>
/// Interaction logic for RestoreFromBackupDialogView.xaml.
/// </summary>
public partial class RestoreFromBackupDialogView : Window
{
    /// <summary>
    /// Initializes a new instance of the <see cref="RestoreFromBackupDialogView"/> class.
    /// </summary>
    public RestoreFromBackupDialogView(RestoreFromBackupViewModel autoBackupViewModel)
    {
        this.InitializeComponent();
        this.DataContext = autoBackupViewModel;
        // The close handler is attached on Loaded, so a Close raised by the view model before
        // loading is not handled here.
        this.Loaded += this.Window_Loaded;
        this.SetOwner();
        // Shown in the taskbar so the restore prompt can still be found when no main window is
        // visible yet.
        this.ShowInTaskbar = true;
    }

    // Set owner of the application to prevent click on any other UI elements.
    private void SetOwner()
    {
        try
        {
            var ownerWindow = System.Windows.Application.Current.MainWindow;
            // At startup the main window may not be shown, so the dialog goes unowned and centres
            // on the screen.
            if (ownerWindow is { IsVisible: true })
            {
                this.Owner = ownerWindow;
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

    private void Window_Loaded(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is RestoreFromBackupViewModel viewModel)
        {
            // Lets the view model close this window when a restore choice is made.
            viewModel.Close += () =>
            {
                this.Close();
            };
        }
    }

    /// <summary>
    /// Handles mouse down event to enable message view drag.
    /// </summary>
    /// <param name="sender">specifies the active view.</param>
    /// <param name="e">MouseButtonEventArgs.</param>
    private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
    {
        this.DragMove();
    }

    /// <summary>
    /// Executes close operation on close button click.
    /// </summary>
    /// <param name="sender">specifies the sender on which event have been performed.</param>
    /// <param name="e">reference of <see cref="RoutedEventArgs"/> event arguments.</param>
    private void OnCloseButtonClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
