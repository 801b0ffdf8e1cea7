namespace FenteNo.UI.Views.Dialogs;

using System.Windows;
using System.Windows.Controls;
using FenteNo.UI.ViewModels.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;

/// <summary>
/// Interaction logic for CreateNewNameDialog.xaml.
/// </summary>
public partial class CreateNewNameDialog
{
    private SetNewNameViewModel _viewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="CreateNewNameDialog"/> class.
    /// </summary>
    public CreateNewNameDialog(IDialogCreator dialogCreator, string title, string emptyText, string defaultText = "", bool isTwoButtonDialog = false)
    {
        this.InitializeComponent();
        // The view model gets CloseDialog as a callback so it can close this window without a
        // reference to it.
        this._viewModel = new SetNewNameViewModel(this.CloseDialog, dialogCreator, title, emptyText, defaultText, isTwoButtonDialog);
        this.DataContext = this._viewModel;
        // Always owned by the main window, so the dialog stays above it and centres on it.
        this.Owner = System.Windows.Application.Current.MainWindow;
    }

    /// <summary>
    ///  Gets returned user the entered new name.
    /// </summary>
    public string NewName { get; private set; }

    private void CloseDialog()
    {
        // NewName stays null unless the view model confirms a name was set, so callers can tell a
        // cancel from a result.
        if (this._viewModel.IsSetNewName)
        {
            this.NewName = this._viewModel.NewName;
        }
        this.Close();
    }
}
