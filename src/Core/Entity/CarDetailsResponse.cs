/*
 * A stored listing as the car calls answer it. The type, state, seater, engine and insurers come
 * by name, and CarTypeColor gives the type's colour as text. Car(CarDetailsResponse) reads it and
 * matches the insurance names against the lists Singleton holds.
 */
namespace DalroDex.Core.Entity;

/// <summary>
/// Full listing payload consumed by Car(CarDetailsResponse).
/// </summary>
public class CarDetailsResponse
{
    public string Id { get; set; }
    public string OwnerId { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string ImageUrl { get; set; }
    /// <summary>
    /// Images has no initializer, so it stays null when the answer leaves it out; ImageUrl is a
    /// single image beside it.
    /// </summary>
    public IEnumerable<string> Images { get; set; }
    public string CarTypeId { get; set; }
    public string CarType { get; set; }
    public string CarTypeColor { get; set; }
    public string CarBrand { get; set; }
    public string CarModel { get; set; }
    public int Year { get; set; }
    public string Color { get; set; }
    public string InteriorColor { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public string CityId { get; set; }
    public string City { get; set; }
    public string State { get; set; }
    public string ZipCode { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string PhoneNumber { get; set; }
    public string CarPlateNumber { get; set; }
    public string CarPlateNumberState { get; set; }
    public string VIN { get; set; }
    public string KillSwitchId { get; set; }
    public string LiabilityInsurance { get; set; }
    public string FullCoverage { get; set; }
    public bool Published { get; set; }
    /// <summary>
    /// The same plain number the request sends in its RentalType.
    /// </summary>
    public int RentalType { get; set; }
    /// <summary>
    /// This is nullable, unlike the int of CarDetailsRequest, so a listing with no minimum keeps
    /// null here.
    /// </summary>
    public int? MinimumReservationDays { get; set; }
    public bool AllowNegotiatingPrice { get; set; }
    public decimal PriceFullTimePerWeek { get; set; }
    public decimal PriceDayPerShiftWeek { get; set; }
    public decimal PriceNightPerShiftWeek { get; set; }
    public decimal PriceSecurityDeposit { get; set; }
    /// <summary>
    /// Rating and Frequency have no counterpart in CarDetailsRequest, so saving a car cannot set
    /// them.
    /// </summary>
    public decimal Rating { get; set; }
    public int Frequency { get; set; }
    public bool TLC { get; set; }
    public bool IsMonthlyCar { get; set; }
    public bool IsPedicabCar { get; set; }
    public string SeaterType { get; set; }
    public string EngineType { get; set; }
    public bool VerraTollTagAttached { get; set; }
    public bool IsExternal { get; set; }
    public bool RentersTag { get; set; }
    public bool RequestShipTag { get; set; }
    /// <summary>
    /// Updated is not sent back in CarDetailsRequest either.
    /// </summary>
    public DateTime Updated { get; set; }
}
