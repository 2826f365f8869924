/*
 * Server record for one car in a list, which Car(CarItemResponse) turns into a bindable Car.
 * TypeId is matched exactly against fixed ids to choose plate or pedicab images, State goes into
 * City.StateId, and RentalType is cast straight to EnumRentalType.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace DalroDex.Core.Entity;
public class CarItemResponse : BaseResponse
{
     public string Id { get; set; }
     public string Title { get; set; }
     public string Description { get; set; }
     public string ImageURL { get; set; }
     public string Brand { get; set; }
     public string OwnerId { get; set; }
     public string TypeColor { get; set; }
     public string TypeName { get; set; }
     public string TypeId { get; set; }
     public bool Published { get; set; }
     /// <summary>
     /// Copied directly to Car.MinReservationDays; unlike the details record, this one cannot be
     /// null.
     /// </summary>
     public int MinimumReservationDays { get; set; }
     public decimal PricePerWeek { get; set; }
     public double Latitude { get; set; }
     public double Longitude { get; set; }

     public decimal PriceFullTimePerWeek { get; set; }
     public decimal PriceDayPerShiftWeek { get; set; }
     public decimal PriceNightPerShiftWeek { get; set; }
     public decimal PriceSecurityDeposit { get; set; }
     public bool AllowNegotiatingPrice { get; set; }
     public int RentalType { get; set; }
     public decimal Rating { get; set; }

     public string City { get; set; }
     public string State { get; set; }
     public string Model { get; set; }
     public int Year { get; set; }

     public DateTime Updated { get; set; }
     /// <summary>
     /// NotMapped keeps Images out of Entity Framework's table mapping.
     /// </summary>
     [NotMapped]
     public IEnumerable<string> Images { get; set; }

     public bool IsMonthlyCar { get; set; }
     public bool IsPedicabCar { get; set; }
     public string SeaterType { get; set; }
     public string EngineType { get; set; }
     public string LiabilityInsurance { get; set; }
     public string FullCoverage { get; set; }
}
