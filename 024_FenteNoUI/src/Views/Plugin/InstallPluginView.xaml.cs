namespace FenteNo.UI.Views.Plugin;

using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Plugin;
using Unity;
using ViewModels.Plugin;

/// <summary>
/// Interaction logic for the InstallPluginView.xaml.
/// </summary>
public partial class InstallPluginView : Window, IPluginInstallView
{
    /// <summary>
    /// Initializes a new instance of the <see cref="InstallPluginView"/> class.
    /// </summary>
    public InstallPluginView()
    {
        // InitializeComponent runs first so the XAML elements exist before the owner is set and
        // the view model is bound.
        this.InitializeComponent();
        this.SetOwner();
        this.LoadDataContext();
    }

    private void LoadDataContext()
    {
        // The view model comes from the shared Unity container rather than being built here, so
        // its dependencies are resolved there.
        this.DataContext = IOContainer.Instance.Resolve<InstallPluginViewModel>();
    }

    /// <summary>
    /// Executes close operation on close button click.
    /// </summary>
    /// <param name="sender">Specifies the sender on which event have been performed.</param>
    /// <param name="e">Reference of <see cref="RoutedEventArgs"/> class.</param>
    private void OnClick(object sender, RoutedEventArgs e)
    {
        this.Close();
    }

    /// <summary>
    /// Explicit implementation lets callers that see only IPluginInstallView open this window
    /// modally.
    /// </summary>
    void IPluginInstallView.ShowDialog()
    {
        this.ShowDialog();
    }

    private void OnHeaderMouseDown(
        object sender,
        MouseButtonEventArgs e)
    {
        // DragMove throws unless the left button is down, so other buttons are ignored.
        if (e.LeftButton == MouseButtonState.Pressed)
        {
            this.DragMove();
        }
    }

    // Set owner of the application to prevent click on any other UI elements.
    private void SetOwner()
    {
        try
        {
            // Prefers the window that currently has focus, so the dialog sits over whatever the
            // user is working in; falls back to the main window.
            var window = System.Windows.Application.Current.Windows
                .Cast<Window>()
                .FirstOrDefault(w => w.IsActive)
                         ?? System.Windows.Application.Current.MainWindow;
            // A window that has never been shown cannot be an owner, so an invisible candidate is
            // skipped.
            if (window is { IsVisible: true })
            {
                this.Owner = window;
            }

            // Without an owner there is nothing to centre on, so the screen centre is used.
            this.WindowStartupLocation = this.Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
        catch
        {
            // In unit test environment, there will not be any active windows. Since owner,
            // contains the reference of main application, if not set, install dialog will
            // always be foreground window.
        }
    }
}
