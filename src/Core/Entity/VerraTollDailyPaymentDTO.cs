namespace DalroDex.Core.Entity;

/// <summary>
/// A daily toll payment: a completed one, or a processing result whose Details tell the outcome.
/// </summary>
public class VerraTollDailyPaymentDTO
{
    public string Id { get; set; }
    public string PaymentFlowId { get; set; }
    public string VIN { get; set; }
    public string PlateNumber { get; set; }
    public decimal Total { get; set; }
    public DateTime DateCreated { get; set; }
    public string Details { get; set; }
}
