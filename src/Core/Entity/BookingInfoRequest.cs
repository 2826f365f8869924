using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// Body of the booking approve, insurance approval and cancel calls.
/// </summary>
public class BookingInfoRequest
{
    public string BookingId { get; set; }
    public string RenterId { get; set; }
    public UserRole Role { get; set; }
    public EPaymentPlatform Platform { get; set; }
    public CancelType CancelType { get; set; }
}
