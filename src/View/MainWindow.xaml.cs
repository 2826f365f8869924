using System.Windows;
using System.Windows.Controls;
using DalroDex.Core;
using DalroDex.Core.Entity;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// The main form, shown after sign-in through Singleton.MainForm. Its view models load their data
/// with the sign-in token as soon as they are created.
/// </summary>
public partial class MainWindow : Window
{
    public MainWindow()
    {
        InitializeComponent();
        // The default address for new rows can be shown once the car listing has supplied one.
        Singleton.Instance.ShowAddress = () => ButtonAddress.IsEnabled = true;

        // One fleet view model serves the vehicles tab and the plates tab.
        var carViewModel = new CarViewModel { DataSourceTaskedVehiclesSetFocus = TaskedVehiclesSetRowFocus };
        VehiclesTab.DataContext = carViewModel;
        PlatesTab.Content = new PlateListingControl(carViewModel);
        FailedTollPaymentsTab.Content = new TollFailedPaymentsControl { DataContext = new TollFailedPaymentViewModel() };
        CompleteTollPaymentsTab.Content = new TollCompletePaymentsControl { DataContext = new TollCompletePaymentsViewModel() };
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

    private void TaskedVehiclesSetRowFocus()
    {
        // ClearSearchResult calls this on the Plates tab too, where it must not change the row.
        if (!VehiclesTab.IsSelected || VehiclesTab.DataContext is not CarViewModel viewModel)
        {
            return;
        }
        // Selects the last not-booked vehicle, which is the row NewVehicleRow has just added.
        TaskedVehiclesGrid.SelectedIndex = viewModel.DataSourceTaskedVehicles.Count - 1;
        TaskedVehiclesGrid.Focus();
    }

    /// <summary>
    /// Both grids bind SelectedItemRow; the focused grid's row becomes the selected row again, so a
    /// row still highlighted in one grid after a pick in the other can be picked once more.
    /// </summary>
    private void VehiclesGrid_OnGotFocus(object sender, RoutedEventArgs e)
    {
        if (sender is DataGrid { SelectedItem: Car row } && VehiclesTab.DataContext is CarViewModel viewModel
            && viewModel.SelectedItemRow != row)
        {
            viewModel.SelectedItemRow = row;
        }
    }

    /// <summary>
    /// Applies a type or insurance the user picked to the selected row. These boxes only show the
    /// row's value, so changing the selected row never writes to a row.
    /// </summary>
    private void DetailsComboBox_OnDropDownClosed(object sender, EventArgs e)
    {
        if (sender is not ComboBox comboBox || VehiclesTab.DataContext is not CarViewModel { SelectedItemRow: { } row })
        {
            return;
        }
        switch (comboBox.SelectedItem)
        {
            case CarType type:
                row.Type.Id = type.Id;
                row.Type.Name = type.Name;
                break;
            case CarInsurance insurance when comboBox.Tag is "FullCoverage":
                row.FullCoverageInsurance = new CarInsurance { Id = insurance.Id, Name = insurance.Name };
                break;
            case CarInsurance insurance:
                row.Insurance = new CarInsurance { Id = insurance.Id, Name = insurance.Name };
                break;
        }
    }
}
