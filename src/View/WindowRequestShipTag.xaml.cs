/*
 * Shows a CarViewModel in a window that only the button handler can close, because that handler
 * sets a flag before calling Close.
 */
using System.ComponentModel;
using System.Windows;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for WindowRequestShipTag.xaml
/// </summary>
public partial class WindowRequestShipTag : Window
{
    private bool _allowCloseForm;
    public WindowRequestShipTag(CarViewModel viewModel)
	{
		InitializeComponent();
		DataContext = viewModel;
		Closing += WindowRequestShipTag_Closing;
	}

    private void WindowRequestShipTag_Closing(object? sender, CancelEventArgs e)
    {
        if (_allowCloseForm)
        {
            return;
        }

        // Cancels the title-bar button, Alt+F4 and closes made from code alike.
        e.Cancel = true; 
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        _allowCloseForm = true;
        Close();
    }
}
