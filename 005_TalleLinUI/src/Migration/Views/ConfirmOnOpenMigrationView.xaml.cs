namespace TalleLin.UI.Migration.Views
{
	/// <summary>
	/// Interaction logic for ConfirmOnOpenMigrationView.xaml
	/// </summary>
	public partial class ConfirmOnOpenMigrationView
	{
		/// <summary>
		/// Code-behind only; the confirm-on-open dialog's bindings come from its view model.
		/// </summary>
		public ConfirmOnOpenMigrationView()
		{
			InitializeComponent();
		}
	}
}
