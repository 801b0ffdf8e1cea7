/*
 * Hosts migration dialog view models in one window that is centred on screen and can be dragged.
 * ShowDialogAsync queues a step that sets the view model as DataContext and shows the window
 * modally, or only activates it if it is already visible. It then awaits the view model's own
 * result task. Errors are logged and rethrown, and the window closes in every case.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Logics.Loggers;
using TalleLin.UI.Migration.ViewModels;

namespace TalleLin.UI.Migration.MigrationWindows
{
	public partial class StartupMigrationWindow
	{
		public StartupMigrationWindow()
		{
			WindowStartupLocation = WindowStartupLocation.CenterScreen;
			InitializeComponent();
		}

		public async Task<T> ShowDialogAsync<T>(IDialogView<T> dataContext)
		{
			try
			{
				// Queued with BeginInvoke because ShowDialog blocks until the window closes; a
				// synchronous call would stop this method from reaching the await.
				Dispatcher?.BeginInvoke(GetShowDialogAction<T>(dataContext));
				return await dataContext.ShowAsync().KeepContext();
			}
			catch (Exception exception)
			{
				Log.Warning(exception);
				throw;
			}
			finally
			{
				Dispatcher?.Invoke(Close);
			}
		}

		private Action GetShowDialogAction<T>(object dataContext)
		{
			return () =>
			{
				DataContext = dataContext;

				if (IsVisible)
				{
					Activate();
				}
				else
				{
					ShowDialog();
				}
			};
		}

		private void OnLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			DragMove();
		}
	}
}
