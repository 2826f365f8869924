/*
 * Hosts the login window and starts a Velopack update check against a fixed feed as soon as it is
 * built. The constructor also puts its close method on the shared Singleton, so other code can
 * close this window. The chrome handlers drag the window, minimize it, or shut down the whole app.
 * When the password box gets focus, it runs the view model's CheckOrcaCommand and fills the box
 * from the view model. Handlers that need a LoginViewModel do nothing when the DataContext is
 * another type.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalroDex.ViewModel;
using System.Net.Http;
using Velopack;
using System.Net.Http.Json;
using Velopack.Sources;
using DalroDex.Core;

namespace DalroDex.View
{
    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : Window
    {
        private const string ProdDirectory = 
            "https://updates.example/owner-app/";
        public Login()
        {
            InitializeComponent();
            // The returned task is not awaited, so the constructor goes on once the first await
            // inside the check yields. Errors never reach here because the method catches them
            // itself.
            CheckForUpdatesAsync();

            Singleton.Instance.CloseLoginForm = CloseLoginWindow;
        }

        // it's for auto updating
        private static async Task CheckForUpdatesAsync()
        {
            try
            {
                var mgr = new UpdateManager(ProdDirectory);

                // `IsInstalled` == true when installed via setup.exe or
                //  similar 'packaging' approach
                if (!mgr.IsInstalled)
                {
                    // Without an installed package there is nothing to update in place, so the
                    // check stops quietly.
                    return;
                }

                // check for new version
                var newVersion = await mgr.CheckForUpdatesAsync();
                // A null result means the feed has no newer version than the one running.
                if (newVersion == null)
                {
                    return;
                }

                // download new version
                await mgr.DownloadUpdatesAsync(newVersion);

                // install update and restart
                mgr.ApplyUpdatesAndRestart(newVersion);
            }
            catch (Exception ex)
            {
                // Any failure, such as a network or download error, is reported and the login
                // window stays usable.
                MessageBox.Show("Update failed: " + ex.Message);
            }
        }

        private void Login_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                DragMove();
            }
        }

        private void btnMinimize_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        private void CloseLoginWindow()
        {
            Close();
        }

        private void PasswordBox_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (DataContext is not LoginViewModel viewModel)
            {
                return;
            }
            if (string.IsNullOrWhiteSpace(viewModel.UserName))
            {
                return;
            }
            // This runs only when a user name is present, because the command works from that
            // name.
            viewModel.CheckOrcaCommand.Execute(null);
            if (!string.IsNullOrWhiteSpace(viewModel.Password))
            {
                // WPF's PasswordBox.Password cannot be data-bound, so the value the command left
                // in the view model is copied here by hand.
                PasswordBox.Password = viewModel.Password;

            }
        }

        private void TextBlockSignOut_OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(DataContext is not LoginViewModel viewModel)
            {
                return;
            }
            viewModel.SignOutCommand.Execute(null);
        }
    }
}
