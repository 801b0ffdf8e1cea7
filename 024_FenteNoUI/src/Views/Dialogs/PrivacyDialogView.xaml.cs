namespace FenteNo.UI.Views.Dialogs;

using System.Windows;
using System.Windows.Input;
using ViewModels.Dialogs;

/// <summary>
/// Interaction logic for PrivacyDialogView.xaml.
/// </summary>
public partial class PrivacyDialogView : Window
{

    /// <summary>
    /// Initializes a new instance of the <see cref="PrivacyDialogView"/> class.
    /// </summary>
    public PrivacyDialogView(PrivacyDialogViewModel privacyDialogViewModel)
    {
        this.InitializeComponent();
        this.DataContext = privacyDialogViewModel;
        // The owner is always the main window, not the active one, so the prompt anchors to the
        // application itself.
        this.SetOwner();
        // Subscribing on Loaded attaches the close handler only once the window is live; each
        // Loaded adds another handler.
        this.Loaded += this.WindowLoaded;
    }

    private void WindowLoaded(object sender, RoutedEventArgs e)
    {
        if (this.DataContext is PrivacyDialogViewModel viewModel)
        {
            // Lets the view model dismiss the prompt, for example after a choice, without holding
            // a reference to the window.
            viewModel.Close += () =>
            {
                this.Close();
            };
        }
    }

    // Set owner of the application to prevent click on any other UI elements.
    private void SetOwner()
    {
        try
        {
            var ownerWindow = System.Windows.Application.Current.MainWindow;
            // A main window that is not yet visible cannot own the prompt, so it is centred on
            // screen instead.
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
    /// Closes without telling the view model, so nothing in this view records a choice.
    /// </summary>
    private void CloseButtonClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }
}
