using System.Windows.Navigation;

namespace FenteNo.UI.Interfaces;

/// <summary>
/// Steps through the screens of a wizard dialog: the way the current screen was reached and the
/// value handed to it, going back, and closing the dialog.
/// </summary>
public interface INavigationService
{
    NavigationMode CurrentMode { get; }

    object Parameter { get; }

    string CurrentViewKey { get; set; }

    void OnDataUpdated();

    void CloseDialog();

    void GoBack();
}
