/*
 * Code-behind that copies the data grid's multi-row selection into the view model and opens an
 * invoice on double-click, but only when the DataContext is a TollCompletePaymentsViewModel.
 */
using System.Windows.Controls;
using System.Windows.Input;
using DalroDex.Core.Entity;
using DalroDex.ViewModel;

namespace DalroDex.View;

public partial class TollCompletePaymentsControl : UserControl
{
    public TollCompletePaymentsControl()
    {
        InitializeComponent();
    }
    
    private void CompletePaymentsDataGrid_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (DataContext is TollCompletePaymentsViewModel vm)
        {
            // The collection is rebuilt on every selection change, so it matches the grid's
            // current rows, and rows of any other type are skipped.
            vm.SelectedTollCompletePayments.Clear();
            
            foreach (var item in CompletePaymentsDataGrid.SelectedItems)
            {
                if (item is VerraTollDailyPaymentDTO payment)
                {
                    vm.SelectedTollCompletePayments.Add(payment);
                }
            }

        }
    }
    
    
    private void CompletePaymentsDataGrid_OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (DataContext is TollCompletePaymentsViewModel vm)
        {
            // The task is not awaited, so the handler returns before the command finishes.
            vm.ShowInvoiceCommandAsync.ExecuteAsync(null);
        }
    }
}
