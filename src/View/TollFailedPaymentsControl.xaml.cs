/*
 * Code-behind for a control with two failed-payment grids, not assigned and assigned, each copying
 * its multi-row selection into its own view-model collection. The two grids share one
 * single-selection property, which the focus handler resets to the focused grid's row. A
 * double-click on either grid runs the invoice command. Each handler does nothing unless the
 * DataContext is a TollFailedPaymentViewModel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DalroDex.Core.Entity;
using DalroDex.ViewModel;

namespace DalroDex.View;

public partial class TollFailedPaymentsControl : UserControl
{
    public TollFailedPaymentsControl()
    {
        InitializeComponent();
    }
    
    private void FailedPaymentsDataGridNotAssigned_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is TollFailedPaymentViewModel vm)
        {
            // The collection is cleared and refilled on each change, so it mirrors only this grid,
            // and rows that are not VerraTollDailyPaymentInfoRequest are dropped.
            vm.SelectedTollFailedPayments.Clear();
            
            foreach (var item in FailedPaymentsDataGridNotAssigned.SelectedItems)
            {
                if (item is VerraTollDailyPaymentInfoRequest payment)
                {
                    vm.SelectedTollFailedPayments.Add(payment);
                }
            }

        }
    }
    
    
    private void FailedPaymentsDataGridAssigned_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is TollFailedPaymentViewModel vm)
        {
            // This uses the same rebuild as the not-assigned grid, but into a separate collection,
            // so the two grids' selections stay apart.
            vm.SelectedTollAssignedFailedPayments.Clear();
            
            foreach (var item in FailedPaymentsDataGridAssigned.SelectedItems)
            {
                if (item is VerraTollDailyPaymentInfoRequest payment)
                {
                    vm.SelectedTollAssignedFailedPayments.Add(payment);
                }
            }

        }
    }
    
    /// <summary>
    /// Both grids bind SelectedTollFailedPayment; the focused grid's row becomes the selected one again.
    /// </summary>
    private void FailedPaymentsDataGrid_OnGotFocus(object sender, RoutedEventArgs e)
    {
        // The inequality check skips reassigning a row that is already selected.
        if (sender is DataGrid { SelectedItem: VerraTollDailyPaymentInfoRequest row } && DataContext is TollFailedPaymentViewModel vm
            && vm.SelectedTollFailedPayment != row)
        {
            vm.SelectedTollFailedPayment = row;
        }
    }

    private void FailedPaymentsDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is TollFailedPaymentViewModel vm)
        {
            // The command's task is not awaited.
            vm.ShowInvoiceCommandAsync.ExecuteAsync(null);
        }
    }
}
