/*
 * Runs a login form through three commands. LoginCommand reads the password from the command
 * parameter, checks both fields and passes them to LoginModel. On success it may hand the name and
 * password to Orca, clears both fields, shows the main form and closes the login form. On failure
 * it puts the model's message in Info and shows a warning. CheckOrcaCommand fills Password from
 * Orca for the entered user name, and SignOutCommand deletes the Orca file and shows the result in
 * Info.
 */
namespace DalroDex.ViewModel
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using CommunityToolkit.Mvvm.ComponentModel;
    using CommunityToolkit.Mvvm.Input;
    using DalroDex.Core.Utility;
    using DalroDex.Model;

    public class LoginViewModel : ObservableObject
    {
        private string? _userName;
        private string? _password;
        private bool _rememberMe;
        internal string? Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }
        private string _info = "LOG IN";
        public string? UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }
        public string Info
        {
            get => _info;
            private set => SetProperty(ref _info, value);
        }

        /// <summary>
        /// Starts true and is set false only by CheckOrca, once a stored value fills Password;
        /// while false, a successful login skips SaveOrcaValue, and nothing here sets it back to
        /// true.
        /// </summary>
        private bool _checkOrca = true;
        public bool RememberMe
        {
            get => _rememberMe;
            set => SetProperty(ref _rememberMe, value);
        }

        private readonly Orca _orca = new();
        private readonly LoginModel _model = new();

        public LoginViewModel()
        {
        }

        /// <summary>
        /// Each read of these command properties builds a new command instance.
        /// </summary>
        public IRelayCommand SignOutCommand => new RelayCommand(SignOut);

        public IRelayCommand CheckOrcaCommand => new RelayCommand(CheckOrca);
        public IAsyncRelayCommand<object> LoginCommand => new AsyncRelayCommand<object>( async (param) => await LoginCommandExecuteAsync(param));

        private async Task LoginCommandExecuteAsync(object? param)
        {
            if (string.IsNullOrWhiteSpace(_userName))
            {
                _ = MessageBox.Show("Username is required", "Login Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // Any parameter that is not a PasswordBox, or null, yields a null password and the
            // "Password is required" message.
            var pwBox = param as PasswordBox;
            string? userPassword = pwBox?.Password;
            if (string.IsNullOrWhiteSpace(userPassword))
            {
                _ = MessageBox.Show("Password is required", "Login Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            // This overwrites any value CheckOrca put into Password earlier, so the login always
            // uses the box's text.
            Password = userPassword;

            await UserAuthentication();
        }
        private async Task UserAuthentication()
        {
            // These checks repeat those in LoginCommandExecuteAsync, which is the only caller
            // here, so on that path both normally pass.
            if (string.IsNullOrWhiteSpace(UserName))
            {
                _ = MessageBox.Show("Username is required", "Login Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            if (string.IsNullOrWhiteSpace(Password))
            {
                _ = MessageBox.Show("Password is required", "Login Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            (var authenticated, var info) = await _model.UserAuthentication(UserName, Password);

            if (authenticated)
            {
                if (this._checkOrca && this.RememberMe)
                {
                    // The value is the name and password joined by a bar, e.g. "ann" and "pw1"
                    // give "ann|pw1"; the result of the call is discarded.
                    _ = this._orca.SaveOrcaValue(UserName + "|" + Password);
                }

                this.UserName = null;
                this.Password = null;
                // The main form is shown before the login form is closed.
                Core.Singleton.MainForm.Show();
                Core.Singleton.Instance.CloseLoginForm();
            }
            else
            {
                // For example a message "bad password" gives Info "LOG IN: bad password"; the
                // return skips the success-only update below.
                this.Info = "LOG IN: " + info;
                _ = MessageBox.Show(info, "Login Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            this.Info = "LOG IN: " + info;
        }

        private void CheckOrca()
        {
            if (string.IsNullOrWhiteSpace(this.UserName))
            {
                _ = MessageBox.Show("Username is required to check Orca value", "Orca Check Error", MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            string orcaValue = this._orca.GetOrcaValue(this.UserName);

            // An empty result leaves both Password and _checkOrca unchanged.
            if (string.IsNullOrWhiteSpace(orcaValue))
            {
                return;
            }

            _checkOrca = false;
            Password = orcaValue;
            OnPropertyChanged(nameof(Password));
        }

        private void SignOut()
        {
            // DeleteOrcaFile returns a message that replaces the current Info text.
            var info = this._orca.DeleteOrcaFile();
            this.Info = info;
        }
    }
}
