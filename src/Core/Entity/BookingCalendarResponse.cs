namespace DalroDex.Core.Entity;

/// <summary>
/// Bookings answered by /Booking/allbookings.
/// </summary>
public class BookingCalendarResponse
{
    public List<BookingsDTO> Bookings { get; set; }
}
