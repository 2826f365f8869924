/*
 * Opens a window whose WebView2 control navigates to the given URL once its core is created, and
 * reports any setup failure in a message box.
 */
using System.Threading.Tasks;
using System.Windows;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for WindowStripeView.xaml
/// </summary>
public partial class WindowStripeView : Window
{
	private readonly string _url;

	/// <summary>
	/// constructor of the window
	/// </summary>
	public WindowStripeView(string url)
	{
		InitializeComponent();
		_url = url;
		// This task is not awaited, and the continuation runs on the UI thread's context, so it
		// can show the message box.
		_ = InitializeAsync().ContinueWith(t =>
		{
			if (t.Exception is not null)
			{
				MessageBox.Show("Failed to open the card page.\r" + t.Exception.InnerException?.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}, TaskScheduler.FromCurrentSynchronizationContext());
	}

	private async Task InitializeAsync()
	{
		await StripeWebView.EnsureCoreWebView2Async();
		StripeWebView.CoreWebView2.Navigate(_url);
	}
}
