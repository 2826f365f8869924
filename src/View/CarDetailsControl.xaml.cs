using System.Windows.Controls;

namespace DalroDex.View;

/// <summary>
/// Shows one car of a CarDetailsViewModel, which its caller sets as DataContext.
/// </summary>
public partial class CarDetailsControl : UserControl
{
    public CarDetailsControl()
    {
        InitializeComponent();
    }
}
