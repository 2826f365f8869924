/*
 * Plain booking summary for display: id, name, image and two info strings.
 */
namespace DalroDex.Core.Entity
{
     public class EventBookingModel
     {
          public string BookingId { get; set; }
          public string Name { get; set; }
          public string Image { get; set; }
          public string BookingInfo { get; set; }
          public string BookingPriceInfo { get; set; }
     }
}
