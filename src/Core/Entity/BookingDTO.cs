namespace DalroDex.Core.Entity;

/// <summary>
/// A renter's active booking.
/// </summary>
public class BookingDTO
{
    public string Id { get; set; }
    public string CarId { get; set; }
    public string OwnerId { get; set; }
}
