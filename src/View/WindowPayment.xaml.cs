/*
 * Shows a payment grid bound to a TollFailedPaymentViewModel, refusing to close while its buttons
 * are disabled and recording on close whether the caption marked a cancellation.
 */
using DalroDex.ViewModel;
using System;
using System.ComponentModel;
using System.Windows;
using Stripe;
using System.Windows.Controls;

namespace DalroDex.View;

/// <summary>
/// Interaction logic for WindowPayment.xaml
/// </summary>
public partial class WindowPayment : Window
{
    public bool ProcessCancelled { get; private set; }

    /// <summary>
    /// constructor of the window
    /// </summary>
    public WindowPayment(TollFailedPaymentViewModel viewModel)
    {
        InitializeComponent();
        this.Closed += OnWindowClosed;
        this.Closing += WindowPayment_Closing;

        // Gives the view model a way to make the grid regenerate its displayed rows.
        viewModel.RefreshPaymentRows = RefreshGrid;

        DataContext = viewModel ?? throw new ArgumentNullException(nameof(viewModel),
                                   "[TollFailedPaymentViewModel] ViewModel cannot be null");
    }

    private void WindowPayment_Closing(object? sender, CancelEventArgs e)
    {
        if (DataContext is not TollFailedPaymentViewModel viewModel) return;

        if (!viewModel.WindowPaymentButtonsEnabled)
        {
            // This applies to every close path, including Close calls made from code.
            e.Cancel = true;
        }
    }

    private void RefreshGrid()
    {
        PaymentsDataGrid.Items.Refresh();
    }

    private void OnWindowClosed(object? sender, EventArgs e)
    {
        if (DataContext is not TollFailedPaymentViewModel viewModel) return;

        // The button caption doubles as state: only when it reads Cancel is the close recorded as
        // a cancellation.
        if (viewModel.CancelOrCloseButtonCaption == "Cancel")
        {
            ProcessCancelled = true;
        }
    }
}
