namespace DalroDex.Core.Entity;

/// <summary>
/// A failed daily toll payment row. PaymentFlowId is the payer's user id.
/// </summary>
public class VerraTollDailyPaymentInfoRequest
{
    public string DailyPaymentId { get; set; }
    public string BookingId { get; set; }
    public string PaymentFlowId { get; set; }
    public string VIN { get; set; }
    public string CarPlateNumber { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Phone { get; set; }
    public decimal Amount { get; set; }
    public DateTime InvoiceDateDeployed { get; set; }
}
