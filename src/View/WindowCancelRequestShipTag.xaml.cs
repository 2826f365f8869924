/*
 * Window code-behind that only loads its layout defined in XAML.
 */
using System.Windows;

namespace DalroDex.View;

public partial class WindowCancelRequestShipTag : Window
{
    public WindowCancelRequestShipTag()
    {
        InitializeComponent();
    }
}
