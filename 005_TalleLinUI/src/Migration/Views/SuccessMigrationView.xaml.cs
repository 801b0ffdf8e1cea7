namespace TalleLin.UI.Migration.Views
{
	/// <summary>
	/// Interaction logic for SuccessMigrationView.xaml
	/// </summary>
	public partial class SuccessMigrationView
	{
		/// <summary>
		/// Code-behind only; the success dialog's bindings come from its view model.
		/// </summary>
		public SuccessMigrationView()
		{
			InitializeComponent();
		}
	}
}
