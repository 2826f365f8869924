using System.Windows;

namespace DalroDex.View;

/// <summary>
/// The main form, shown after sign-in through Singleton.MainForm.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
    }
}
