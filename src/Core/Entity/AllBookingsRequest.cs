using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// Body of POST /Booking/allbookings.
/// </summary>
public class AllBookingsRequest
{
    public UserRole Role { get; set; }
}
