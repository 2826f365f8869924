using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// Result of POST /Booking/approve.
/// </summary>
public class ApproveBookingResponse
{
    public bool IsSuccess { get; set; }
    public BookingStatus Status { get; set; }
    public string ErrorDetails { get; set; }
}
