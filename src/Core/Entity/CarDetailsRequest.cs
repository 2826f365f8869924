/*
 * The editable car fields in the shape the car save calls take. Unlike CarDetailsResponse, which
 * gives names, it names the state, seater, engine and insurers by id. It also adds Role,
 * TermsConditions and the typed new insurer names, none of which the answer carries.
 */
using DalroDex.Core.Enumerators;

namespace DalroDex.Core.Entity;

/// <summary>
/// Car as sent to POST /Cars and /Cars/update, built by CarModel.MapCarToCarDetail. A blank insurance id goes with the typed name in NewLiabilityInsurance or NewFullCoverage.
/// </summary>
public class CarDetailsRequest
{
    public string Id { get; set; }
    /// <summary>
    /// Left unset, Role is Owner, because Owner is the only RequestRole member and has the value 0.
    /// </summary>
    public RequestRole Role { get; set; }
    public string CarTypeId { get; set; }
    /// <summary>
    /// This is a plain number here, while BookingsDTO types the rental kind as EnumRentalType.
    /// </summary>
    public int RentalType { get; set; }
    public decimal PriceFullTimePerWeek { get; set; }
    public decimal PriceDayPerShiftWeek { get; set; }
    public decimal PriceNightPerShiftWeek { get; set; }
    public decimal PriceSecurityDeposit { get; set; }
    public bool AllowNegotiatingPrice { get; set; }
    /// <summary>
    /// This is an int, so a listing whose CarDetailsResponse.MinimumReservationDays is null has to
    /// be given a number before it is sent.
    /// </summary>
    public int MinimumReservationDays { get; set; }
    public string CarBrand { get; set; }
    public string CarModel { get; set; }
    public int Year { get; set; }
    public string Color { get; set; }
    public string InteriorColor { get; set; }
    public string LiabilityInsuranceId { get; set; }
    public string FullCoverageId { get; set; }
    public string NewLiabilityInsurance { get; set; }
    public string NewFullCoverage { get; set; }
    public string AddressLine1 { get; set; }
    public string AddressLine2 { get; set; }
    public string CityId { get; set; }
    public string StateId { get; set; }
    public string City { get; set; }
    public string ZipCode { get; set; }
    /// <summary>
    /// Latitude and Longitude default to 0 when they are never set, and 0,0 is a real point on the
    /// map, not a missing one.
    /// </summary>
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string PhoneNumber { get; set; }
    public string CarPlateNumber { get; set; }
    public string CarPlateNumberState { get; set; }
    public bool TLC { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public bool Published { get; set; }
    public bool TermsConditions { get; set; }
    public bool IsPedicabCar { get; set; }
    public bool IsMonthlyCar { get; set; }
    public string SeaterId { get; set; }
    public string EngineId { get; set; }
    public string KillSwitchId { get; set; }
    public string VIN { get; set; }
    public bool VerraTollTagAttached { get; set; }
    public bool IsExternal { get; set; }
    public bool RentersTag { get; set; }
    public bool RequestShipTag { get; set; }
}
