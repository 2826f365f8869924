using System.Windows;
using System.Windows.Controls;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for WindowPelvetoUser.xaml
/// </summary>
public partial class WindowPelvetoUser : Window
{
    /// <summary>
    /// The submit button only closes the window, so any results reach the caller through this view
    /// model.
    /// </summary>
    public WindowPelvetoUser(UserViewModel viewModel)
    {
        InitializeComponent();
        DataContext = viewModel;
    }

    private void UIElement_OnLostFocus(object sender, RoutedEventArgs e)
    {
        if (sender is not TextBox textBox)
        {
            return;
        }

        // Only the length is checked, e.g. 9 characters show the error and 10 pass. The text and
        // focus are left unchanged.
        if (textBox.Text.Length < 10)
        {
            MessageBox.Show("Phone number should contain 10 digits.", "Phone Number Error",
                MessageBoxButton.OK, MessageBoxImage.Error);
        }
    }

    private void ButtonSubmit_OnClick(object sender, RoutedEventArgs e)
    {
        Close();
    }
}
