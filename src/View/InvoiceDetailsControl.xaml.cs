using System.Windows.Controls;
using DalroDex.ViewModel;

namespace DalroDex.View;

/// <summary>
/// A toll invoice; both view models expose the same invoice members, and the first one given is
/// shown.
/// </summary>
public partial class InvoiceDetailsControl : UserControl
{
    public InvoiceDetailsControl(TollFailedPaymentViewModel tollFailedPaymentViewModel, TollCompletePaymentsViewModel tollCompletePaymentsViewModel = null)
    {
        InitializeComponent();
        DataContext = tollFailedPaymentViewModel is null ? tollCompletePaymentsViewModel : tollFailedPaymentViewModel;
    }
}
