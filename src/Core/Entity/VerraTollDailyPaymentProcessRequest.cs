namespace DalroDex.Core.Entity;

/// <summary>
/// A payment shown in the payment window; ProcessStatus is set from the processing results.
/// </summary>
public class VerraTollDailyPaymentProcessRequest
{
    public string PaymentId { get; set; }
    public string PlateNumber { get; set; }
    public decimal Amount { get; set; }
    public string ProcessStatus { get; set; }
}
