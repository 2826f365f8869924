namespace DalroDex.Core.Entity;

/// <summary>
/// Body of POST /Booking: a reservation request for a renter.
/// </summary>
public class OrderRequest
{
    public string CarId { get; set; }
    public string RenterId { get; set; }
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public int RentalType { get; set; }
    public string BaseOfChatId { get; set; }
    public decimal DesiredPrice { get; set; }
}
