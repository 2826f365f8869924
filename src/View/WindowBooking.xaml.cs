/*
 * Shows a given message; ApplyCancellation becomes true only when the cancel-reservation button
 * closes the window.
 */
using System.Windows;

namespace DalroDex.View;

public partial class WindowBooking : Window
{
    internal bool ApplyCancellation { get; private set; }
    public WindowBooking(string message)
    {
        InitializeComponent();
        InfoHeader.Text = message;
    }

    private void ButtonCancelReservation_OnClick(object sender, RoutedEventArgs e)
    {
        ApplyCancellation = true;
        Close();
    }
}
