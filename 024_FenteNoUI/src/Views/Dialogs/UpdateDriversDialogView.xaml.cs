/*
 * Uses the given UpdateDriversViewModel as DataContext and closes the window when the view model
 * raises CloseRequest.
 */
using System.Windows;
using FenteNo.UI.ViewModels.Dialogs;

namespace FenteNo.UI.Views.Dialogs;

public partial class UpdateDriversDialogView
{
    #region Constructors

    public UpdateDriversDialogView(UpdateDriversViewModel viewModel)
    {
        InitializeComponent();
        viewModel.CloseRequest += OnCloseRequest;
        DataContext = viewModel;
    }

    #endregion Constructors

    #region Private methods

    private void OnCloseRequest()
    {
        Close();
    }

    #endregion Private methods
}
