/*
 * Window that, once loaded, runs a VideoCodecPackInfoViewModel's Process for the given package id
 * and uses the boolean result as its DialogResult. The owner is chosen in the constructor, before
 * the window is shown: the active window, else the main window, and only if it is visible. If
 * loading or processing throws, the handler yields and then tries to set DialogResult to false,
 * ignoring any failure there.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using FenteNo.UI.ViewModels.Dialogs;

namespace FenteNo.UI.Views.Dialogs;

/// <summary>
/// Interaction logic for VideoCodecPackInfoDialog.xaml
/// </summary>
public partial class VideoCodecPackInfoDialog : Window
{
    #region Private members

    private readonly string _packageId;

    #endregion

    #region Constructor

    public VideoCodecPackInfoDialog(string packageId)
    {
        _packageId = packageId;
        InitializeComponent();
        SetOwner();
        Loaded += OnLoaded;
    }

    #endregion

    private void SetOwner()
    {
        try
        {
            var owner = Application.Current.Windows.Cast<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current.MainWindow;
            if (owner != null && owner.IsVisible)
            {
                Owner = owner;
            }
            WindowStartupLocation = Owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        }
        catch { }
    }

    #region Private methods

    private async void OnLoaded(object sender, RoutedEventArgs e)
    {
        try
        {
            var viewModel = new VideoCodecPackInfoViewModel();
            DataContext = viewModel;
            var result = await viewModel.Process(_packageId);
            // For a window opened with ShowDialog, setting DialogResult closes it and returns that
            // value to the caller.
            DialogResult = result;
        }
        catch
        {
            // Yielding defers the assignment to a later dispatcher turn. The inner catch absorbs
            // the InvalidOperationException WPF throws when DialogResult is set on a window that
            // was not shown modally.
            await Task.Yield();

            try { DialogResult = false; } catch { }
        }
    }

    #endregion

    #region Event handlers

    private void OnViewMouseDown(object sender, MouseButtonEventArgs e)
    {
        DragMove();
    }

    #endregion
}
