/*
 * A daily toll payment record: its booking, car and fleet, the toll count and amounts, and its
 * invoice and payment states.
 */
using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// A daily toll payment to store; the registration fee is sent in this shape.
/// </summary>
public class VerraTollDailyPaymentRequest
{
    public string Id { get; set; }
    public string PaymentFlowId { get; set; }
    public string BookingId { get; set; }
    public string CarId { get; set; }
    public string FleetName { get; set; }
    public string VIN { get; set; }
    public string PlateNumber { get; set; }
    public DateTime TollDate { get; set; }
    public TimeSpan TollTime { get; set; }
    public int NumberOfTolls { get; set; }
    /// <summary>
    /// TotalTollAmount, TotalCommision and Total are separate fields, and nothing here keeps Total
    /// equal to the sum of the other two.
    /// </summary>
    public decimal TotalTollAmount { get; set; }
    public decimal TotalCommision { get; set; }
    public decimal Total { get; set; }
    public string Currency { get; set; }
    public string Platform { get; set; }
    public DateTime DateCreated { get; set; }
    public DateTime LastUpdate { get; set; }
    /// <summary>
    /// Left unset, InvoiceStatus is RegistrationFee and PaymentStatus is WaitingUserAuthorization,
    /// since each is its enum's only member, at 0.
    /// </summary>
    public EVerraTollInvoiceStatus InvoiceStatus { get; set; }
    public ETransactionStatus PaymentStatus { get; set; }
    public string Details { get; set; }
}
