using System.Windows;
using System.Windows.Controls;
using DalroDex.Core;

namespace DalroDex.View;

/// <summary>
/// The main form, shown after sign-in through Singleton.MainForm.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // The default address for new rows can be shown once the car listing has supplied one.
        Singleton.Instance.ShowAddress = () => ButtonAddress.IsEnabled = true;
    }

    private void MainTabControl_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Selection changes of the grids and lists inside the tabs bubble up to here as well.
        if (e.OriginalSource != MainTabControl)
        {
            return;
        }
        Singleton.Instance.MainTabControlSelectionChanged?.Invoke();
    }

    private void ButtonAddress_OnClick(object sender, RoutedEventArgs e)
    {
        new WindowAddress { Owner = this }.ShowDialog();
    }
}
