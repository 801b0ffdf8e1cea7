using System.Windows;

namespace SystemInfo;

/// <summary>
/// Логика взаимодействия для SystemInfoView.xaml
/// Interaction logic for SystemInfoView.xaml
/// </summary>
public partial class SystemInfoView : Window
{
	public SystemInfoView()
	{
		// Loads the XAML markup; it must run before any element is accessed.
		InitializeComponent();
		var viewModel = new SystemInfoViewModel();
		DataContext = viewModel;
		// The report is collected once the window is shown.
		Loaded += (_, _) => viewModel.LoadedCommand.Execute();
	}
}
